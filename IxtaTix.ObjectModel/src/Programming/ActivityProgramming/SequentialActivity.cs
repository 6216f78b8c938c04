/*
 * An activity diagram that owns a list of child activities, its local variables and an event
 * mapping, and steps through the children using a SequentialActivityContext. A run starts at the
 * first child with the local variables reset to their start values. After that it resumes from the
 * top of the context's activity stack until it reaches a node that is not a stop node, or the
 * stack empties. For formats other than ConfigToolFormat, the local variables are packed into
 * bytes when serialization starts and dropped when it completes. Validation, export and import
 * also cascade to every child.
 */
using Newtonsoft.Json;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.ExpressionEngine;
using IxtaTix.ObjectModel.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using System.Drawing;

namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    public class SequentialActivity : Activity, IProgrammingItem, IHasGroup, IHasDiagram, IUndoManager
    {
        readonly UndoStack undoManager = new UndoStack(99);

        public static readonly EntityClass SequentialActivityClass = new("SequentialActivity");
        public static readonly EntityProperty ChildrenProperty = new EntityProperty(199, "Children")
        {
        };
        public static readonly EntityProperty GroupNameProperty = new EntityProperty(200, "GroupName", SerializerFormats.ConfigToolFormat);

        public static readonly EventMappingProperty FireOnEventProperty = new(201, "FireOnEvent");
        public static readonly EntityProperty ActivityTypeProperty = new EntityProperty(202, "ActivityType", SerializerFormats.ConfigToolFormat);

        public static readonly EntityProperty LocalVariablesProperty = new EntityProperty(308, "LocalVariables", SerializerFormats.ConfigToolFormat);
        /// <summary>
        /// Binary-format counterpart of LocalVariables; it is filled only while a
        /// non-ConfigToolFormat serialization is running and cleared again afterwards.
        /// </summary>
        public static readonly EntityProperty LocalVariablesPackedProperty = new EntityProperty(309, "LocalVariablesPacked", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        /// <summary>
        /// Created in the constructor, so a newly built instance starts with an empty collection.
        /// </summary>
        public EntityCollection<Activity> Children
        {
            get => GetValue<EntityCollection<Activity>>(ChildrenProperty);
            set => SetValue(ChildrenProperty, value);
        }

        /// <summary>
        /// Exposes the same Children collection as a non-generic list, so the diagram nodes and the
        /// child activities are one set.
        /// </summary>
        public IList DiagramNodeEntities => Children;

        public byte[] LocalVariablesPacked { get => GetValue<byte[]>(LocalVariablesPackedProperty); set => SetValue(LocalVariablesPackedProperty, value); }                        

        public override string ComponentType
        {
            get { return "Sequential Activity Diagram"; }
        }

        public Image Image
        {
            get { return Resources.ActivityProgram; }
        }

        public string GroupName 
        {
            get
            {
                return GetValue<string>(GroupNameProperty);
            }
            set
            {
                SetValue(GroupNameProperty, value);
            }
        }

        public string TypeDescription => ActivityType.ToString();
        public override bool IgnoreInSearch => false;

        /// <summary>
        /// Setting the type, even to its current value, removes every child that is not a
        /// StartActivity, leaving the diagram with only its start nodes.
        /// </summary>
        public ActivityType ActivityType
        {
            get => GetValue<ActivityType>(ActivityTypeProperty);
            set
            {
                // ToArray takes a snapshot of the children, so removals do not change the
                // collection being enumerated.
                foreach (var childActivity in Children.ToArray())
                {
                    if (!(childActivity is StartActivity))
                        Children.Remove(childActivity);
                }

                SetValue(ActivityTypeProperty, value);
            }
        }
        public EventMappingEntitySingle FireOnEvent
        {
            get => GetValue<EventMappingEntitySingle>(FireOnEventProperty);
            set => SetValue(FireOnEventProperty, value);
        }

        public EntityCollection<Variable> LocalVariables
        {
            get => GetValue<EntityCollection<Variable>>(LocalVariablesProperty);
            set => SetValue(LocalVariablesProperty, value);
        }

        public UndoStack UndoManager => undoManager;

        public object Diagram
        {
            get;
            set;
        }

        public SequentialActivity()
        {
            // Children must exist before ActivityType is assigned, because that setter enumerates
            // Children.
            Children = new EntityCollection<Activity>();
            FireOnEvent = new EventMappingEntitySingle();            
            LocalVariables =  new EntityCollection<Variable>();            
            ActivityType = ActivityType.EmbeddedProgrammingActivity;
        }

        public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element)
        {
            base.DeserializationComplete(entityDataSerializer, element);
            // The event defaults are derived from Name and GroupName once loading finishes; later
            // changes are tracked in NotifyPropertyChanged.
            FireOnEvent.DefaultEventName = Name + "Event";
            FireOnEvent.DefaultGroupName = GroupName;
        }

        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);

            // Keeps the event's default name and group in step when the diagram is renamed or
            // regrouped after loading.
            if (entityProperty == NameProperty)
            {
                FireOnEvent.DefaultEventName = Name + " Event";
            }

            if (entityProperty == GroupNameProperty)
            {
                FireOnEvent.DefaultGroupName = GroupName;
            }
        }

        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            // For any format other than ConfigToolFormat, local variables are packed as fixed-size
            // records of ObjectId followed by ClientStartValue in BitConverter's native byte order.
            // An empty LocalVariables gives an empty array, not null.
            if (serializer.Format != SerializerFormats.ConfigToolFormat)
            {

                var buffer = new List<byte>();

                // If ObjectId is an int and ClientStartValue is a double, each record is 12 bytes,
                // so three variables pack into 36 bytes, in collection order.
                foreach (var item in LocalVariables)
                {
                    buffer.AddRange(BitConverter.GetBytes(item.ObjectId));
                    buffer.AddRange(BitConverter.GetBytes(item.ClientStartValue));
                }

                LocalVariablesPacked = buffer.ToArray();
            }
        }
       
        public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
        {
            // The base completion runs for every format, before the early return.
            base.SerializationCompleted(entityDataSerializer);
            if (entityDataSerializer.Format == SerializerFormats.ConfigToolFormat)
            {
                return;
            }

            // The packed bytes are needed only while writing, so they are dropped once a
            // non-ConfigToolFormat serialization finishes.
            LocalVariablesPacked = null;
        }


        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);

            // Only an exact StopActivity type counts, because the test compares GetType rather
            // than using is. A diagram with no such child gets one critical error.
            if (Children.FirstOrDefault(x => x.GetType() == typeof(StopActivity)) == null)
            {
                validationItems.Add(new ValidationError("This Activity Diagram must have at least one stop activity",
                    "Activity Diagram Validation",
                    ErrorLevel.Critical, this));
            }

                      
            // Child validation errors go into the same collection as this diagram's own errors.
            foreach (Activity activity in Children)
            {
                activity.Validate(validationItems);
            }

            foreach (var item in LocalVariables)
            {
                // Needs a loaded configuration. Each local variable whose NameIdentifier matches a
                // global variable adds one critical error.
                if (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FindByName(item.NameIdentifier) != null)
                {
                    validationItems.Add(new ValidationError("The variable named " + item.NameIdentifier + " conflicts with a global variable of the same name",
                                                            "Activity Diagram Validation", ErrorLevel.Critical, this));
                }

                // The match excludes the item itself, so each member of a duplicate pair reports:
                // two locals named speed add two errors.
                if (LocalVariables.FirstOrDefault(x=> x.NameIdentifier == item.NameIdentifier && x != item) != null)
                {
                    validationItems.Add(new ValidationError("The variable named " + item.NameIdentifier + " is a duplicated variable name.   Please rename one of these variables.",
                                                            "Activity Diagram Validation", ErrorLevel.Critical, this));
                }
            }
        }

        protected override Activity OnExecuteToNextNode(SequentialActivityContext context)
        {
            // An empty stack marks the first call of a run.
            Activity sourceActivity = context.CurrentActivity.Count > 0 ? context.CurrentActivity.Peek() : null;
            Activity destinationActivity = null;

            // These are inside first time because it is the first activity
            // which is always a start activity.  
            if (sourceActivity != null)
            {
                destinationActivity = sourceActivity.ExecuteToNextNode(context);
            }
            else
            {
                // Every run starts by copying each local variable's ClientStartValue into
                // InitialValue, so values left from an earlier run do not carry over.
                foreach (var item in LocalVariables)
                {
                    item.InitialValue = item.ClientStartValue;
                }

                // Requires at least one child, because Children[0] is indexed directly.
                destinationActivity = Children[0].ExecuteToNextNode(context);
            }

            // A StopActivity returned while activities remain on the stack is not final: execution
            // continues from the top of the stack. A StopActivity is therefore returned only once
            // the stack is empty.
            while (destinationActivity is StopActivity && context.CurrentActivity.Count > 0)
            {
                sourceActivity = context.CurrentActivity.Count > 0 ? context.CurrentActivity.Peek() : null;
                destinationActivity = sourceActivity.ExecuteToNextNode(context);
            }
         
            return destinationActivity;
        }

        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            base.PrepareForExport(package, validationitems);
            // Export cascades to the children after the base call, in child order.
            foreach (var activity in Children)
            {
                activity.PrepareForExport(package, validationitems);
            }
        }

        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);
            // The name is made unique before the item is added to the configuration's Activities,
            // and the children are imported only afterwards.
            Name = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Activities.CreateUniqueName(this.Name);
            ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Activities.Add(this);

            foreach (Activity activity in Children)
            {
                activity.ImportItem(package, exportItem, reprocessItems, nameShifts);
            }
        }
    }
}
