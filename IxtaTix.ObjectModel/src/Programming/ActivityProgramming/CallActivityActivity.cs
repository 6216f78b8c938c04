/*
 * Models a diagram step that calls another sequential activity, much like a subroutine call with
 * arguments. The target is stored as the guid of the called activity. Each CallActivityItem in
 * MappedArguements pairs a caller variable with a variable of the called activity, plus in/out
 * flags. In simulation a stack in the context tracks calls: the first visit pushes this node,
 * copies arguments in and runs the called activity's first node, and the return visit copies
 * arguments out, pops and continues at the default output. For non-config-tool formats the
 * arguments are packed into bytes while serialization runs, and on export/import the target
 * travels by name and is resolved again after import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxtaTix.ObjectModel.Framework;
using Xv = System.Xml.Linq;

namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    public class CallActivityActivity : DiagramActivity
    {
        #region Enums
        #endregion
        #region Entity Class
        public static readonly EntityClass CallActivityActivityClass = new EntityClass("CallActivityActivity");
        #endregion

        #region Entity Property Fields
        /// <summary>
        /// Holds the guid string of the called activity, not its name; ChildActivityName turns it
        /// into a name.
        /// </summary>
        public static readonly EntityPointerProperty CallChildActivityProperty = new EntityPointerProperty(302, "ChildActivity"); //Type: string
        public static readonly EntityProperty TitlePrefixProperty = new EntityProperty(303, "TitlePrefix", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat); //Type: string
        public static readonly EntityProperty MappedArguementsProperty = new EntityProperty(304, "MappedArguements", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat); //Type: EntityCollection<CallActivityItem>
        /// <summary>
        /// Filled in SerializationStarted and cleared in SerializationCompleted, so it has content
        /// while a non-config-tool serialization runs.
        /// </summary>
        public static readonly EntityProperty MappedArguementsPackedProperty = new EntityProperty(305, "MappedArguementsPacked"); //Type: byte[]
        #endregion
        #region Properties
        public string TitlePrefix
        {
            get
            {
                return GetValue<string>(TitlePrefixProperty);
            }
            set
            {
                SetValue(TitlePrefixProperty, value);
            }
        }
        public string ChildActivity
        {
            get
            {
                return GetValue<string>(CallChildActivityProperty);
            }
            set
            {
                SetValue(CallChildActivityProperty, value);
            }
        }

        public byte[] MappedArguementsPacked
        {
            get
            {
                return GetValue<byte[]>(MappedArguementsPackedProperty);
            }
            set
            {
                SetValue(MappedArguementsPackedProperty, value);
            }
        }
        public EntityCollection<CallActivityItem> MappedArguements
        {
            get
            {
                return GetValue<EntityCollection<CallActivityItem>>(MappedArguementsProperty);
            }
            set
            {
                SetValue(MappedArguementsProperty, value);
            }
        }
        public string ChildActivityName
        {
            get
            {
                var activity = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Activities.FirstOrDefault(x => x.GuidAsString == ChildActivity);
                if (activity != null)
                {
                    return activity.Name;
                }
                else
                {
                    // OnValidate checks for this exact text to detect a missing target, so the two
                    // must change together.
                    return "<Not Mapped>";
                }
            }
        }
        #endregion
        #region Constructors
        public CallActivityActivity()
            : base()
        {
            
            MappedArguements = new EntityCollection<CallActivityItem>();
        }
        #endregion
        #region Methods
        public override string ComponentType
        {
            get { return "Activity"; }
        }
        #endregion

        #region Validation
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);
            if (ChildActivityName == "<Not Mapped>")
            {
                validationItems.Add(new ValidationError("Call activity has no destination.", "CallActivity", ErrorLevel.Error, this));
            }
            foreach(var item in MappedArguements)
            {
                item.Validate(validationItems);
            }
        }
        #endregion

        #region Runtime Simulation
        protected override Activity OnExecuteToNextNode(SequentialActivityContext context)
        {
            var childActivity = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Activities.FirstOrDefault(x => x.GuidAsString == ChildActivity);
            // The return visit is recognised by this node sitting on top of the call stack, which
            // means the called activity has run and control came back here.
            if (context.CurrentActivity.Count > 0 && context.CurrentActivity.Peek() == this)
            {
                if (childActivity != null)
                {
                    // PassOut arguments are copied back to the caller before leaving.
                    ManageLocalVariables(childActivity, false);
                }
                var retval = GetOutputActivity(this.DefaultOutput.Destination, context);
                context.CurrentActivity.Pop();
                // Execution carries on from the default output with the stack as it was before the
                // call.
                return retval.ExecuteToNextNode(context);
            }
            else
            {
                // The node is pushed before the called activity runs so the return visit can
                // recognise itself.
                context.CurrentActivity.Push(this);
                if (childActivity != null)
                {
                    ManageLocalVariables(childActivity, true);
                    // Runs from the called activity's first child node.
                    return childActivity.Children[0].ExecuteToNextNode(context);
                }
                else
                {
                    // With no target found, the recursive call sees this node on top of the stack
                    // and takes the return path at once, so an unmapped call passes straight
                    // through to the default output.
                    return this.OnExecuteToNextNode(context);
                }
            }
        }
        /// <summary>
        /// On the way in (setIn true), each local variable of the called activity is reset to its
        /// client start value and then overwritten from the caller for PassIn arguments. On the way
        /// out, PassOut arguments copy the called activity's values back. If several arguments map
        /// the same child variable, the last one in the collection wins.
        /// </summary>
        private void ManageLocalVariables(SequentialActivity childActivity, bool setIn)
        {
            var myActivity = Parent as SequentialActivity;
            foreach (var variable in childActivity.LocalVariables)
            {
                if (setIn)
                {
                    variable.InitialValue = variable.ClientStartValue;
                }
                foreach (var arguement in MappedArguements)
                {
                    if (variable.GuidAsString == arguement.ChildMappedVariable.MappedVariable)
                    {
                        // The caller's variable is looked for first among the local variables of
                        // the activity containing this node, then as a global variable; if neither
                        // is found, that argument is skipped.
                        var parentVar = (Variable)myActivity.LocalVariables.FindByKey(arguement.MappedVariable.MappedVariable) ?? Variable.FindVariable(arguement.MappedVariable.MappedVariable);
                        if (parentVar != null)
                        {
                            if (setIn && arguement.PassIn)
                            {
                                variable.InitialValue = parentVar.InitialValue;
                            }
                            else if (!setIn && arguement.PassOut)
                            {
                                parentVar.InitialValue = variable.InitialValue;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Import/Export
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            if (serializer.Format != SerializerFormats.ConfigToolFormat)
            {
                // Each argument adds 12 bytes in BitConverter's machine byte order: the caller
                // variable's ObjectId, the called variable's ObjectId (each -1 when not found),
                // then the direction flags as an int. Three arguments give 36 bytes.
                List<byte> packedData = new List<byte>();
                foreach(var arguement in MappedArguements)
                {
                    var myVar = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.FindVariable(arguement.MappedVariable.MappedVariable);
                    var childVar = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.FindVariable(arguement.ChildMappedVariable.MappedVariable);
                    packedData.AddRange(BitConverter.GetBytes(myVar != null ? myVar.ObjectId : -1));
                    packedData.AddRange(BitConverter.GetBytes(childVar != null ? childVar.ObjectId : -1));
                    // The two flags map to In, Out, both combined, or None.
                    if (arguement.PassIn && arguement.PassOut)
                    {
                        packedData.AddRange(BitConverter.GetBytes((int)(IOType.In | IOType.Out)));
                    }
                    else if(arguement.PassOut)
                    {
                        packedData.AddRange(BitConverter.GetBytes((int)(IOType.Out)));
                    }
                    else if (arguement.PassIn)
                    {
                        packedData.AddRange(BitConverter.GetBytes((int)(IOType.In)));
                    }
                    else
                    {
                        packedData.AddRange(BitConverter.GetBytes((int)(IOType.None)));
                    }
                }
                MappedArguementsPacked = packedData.ToArray();
            }
        }
        public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
        {
            base.SerializationCompleted(entityDataSerializer);
            // The packed bytes are dropped once serialization ends, leaving only the argument
            // collection.
            MappedArguementsPacked = null;
        }
        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            base.PrepareForExport(package, validationitems);
            // Stores the target's name rather than its guid; ReprocessImport finds the activity
            // again by this name.
            ExternalKey = ChildActivityName; //We will use this later to map back in
        }
        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);
            reprocessItems.Add(this); //Reprocess in case we could not find an activity by this name
        }
        public override void ReprocessImport(Dictionary<string, string> renamedItems)
        {
            base.ReprocessImport(renamedItems);
            // Runs after the imported items have been added, so an activity imported alongside
            // this one can be found; if no activity has that name, the previous guid is kept.
            var activity = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Activities.FirstOrDefault(x => x.Name == ExternalKey);
            if(activity != null)
            {
                ChildActivity = activity.GuidAsString;
            }
        }
        #endregion
    }
}
