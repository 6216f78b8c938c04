/*
 * Models a diagram step that halts execution at a display panel and carries the variables the
 * panel edits, the checks run on its values, help text and a background image. Execution takes two
 * passes over the context's activity stack. The first call pushes the panel and returns it, so the
 * run stops there. A later call that finds the panel on top pops it and continues along the
 * default output. ExecuteValidation runs the panel's validation expressions and returns the
 * message of the first one that fails. GetPanelTitle builds a title from the description and the
 * call activities on the stack.
 */
namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.Framework.Utility;
    using IxtaTix.ObjectModel.Framework.ExpressionEngine;
    using System.Threading;

    /// <summary>
    /// An action in a Activity Diagram.
    /// </summary>
    public class DisplayPanelActivity : DiagramActivity
    {
        /// <summary>
        /// The class name.
        /// </summary>
        public static readonly EntityClass DisplayPanelActivityClass = new EntityClass("DisplayPanelActivity");

        /// <summary>
        /// The set variables for the activity
        /// </summary>
        public static readonly EntityProperty PanelPropertiesProperty = new EntityProperty(301, "PanelProperties", SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// The panel help
        /// </summary>
        public static readonly EntityProperty PanelHelpProperty = new EntityProperty(302, "PanelHelp", SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// The form name for the DisplayPanel
        /// </summary>
        public const string Form = nameof(Form);

        /// <summary>
        /// The background image name to be used to replace reference image
        /// </summary>
        public static readonly EntityProperty BackgroundImageProperty = new EntityProperty(305, "BackgroundImage", SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// The validations for the panel
        /// </summary>
        public static readonly EntityProperty PanelValidationsProperty = new EntityProperty(306, "PanelValidations", SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// Component Type.
        /// </summary>
        public override string ComponentType
        {
            get
            {
                return "Display Panel";
            }
        }

        /// <summary>
        ///     The set variables for the activity
        /// </summary>
        public EntityCollection<DisplayPanelActivityItem> PanelProperties
        {
            get
            {
                return GetValue<EntityCollection<DisplayPanelActivityItem>>(PanelPropertiesProperty);
            }
            set
            {
                this.SetValue(PanelPropertiesProperty, value);
            }
        }

        /// <summary>
        ///     The validations for the panel
        /// </summary>
        public EntityCollection<DisplayPanelActivityValidationItem> PanelValidations
        {
            get
            {
                return GetValue<EntityCollection<DisplayPanelActivityValidationItem>>(PanelValidationsProperty);
            }
            set
            {
                this.SetValue(PanelValidationsProperty, value);
            }
        }

        /// <summary>
        ///     The background image name to be used to replace reference image
        /// </summary>
        public string BackgroundImage
        {
            get
            {
                return GetValue<string>(BackgroundImageProperty);
            }
            set
            {
                this.SetValue(BackgroundImageProperty, value);
            }
        }

        /// <summary>
        ///     The background image name 
        /// </summary>
        public ImageInstance BackgroundImageInstance
        {
            // Resolves the stored name through the current culture configuration's image cache;
            // the setter stores the image's GUID string, which is the key used here.
            get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[BackgroundImage]; }
            set
            {
                // A null image is ignored, leaving the previously stored name in place.
                if (value != null)
                {
                    BackgroundImage = value.GuidAsString;
                }
            }
        }

        /// <summary>
        /// Title for display panel
        /// </summary>
        public string GetPanelTitle(SequentialActivityContext context)
        {
            string title = Description;
            // Prefixes are prepended in the order the stack enumerates its entries, so
            // later-enumerated ones end up outermost: with description "Panel" and call activities
            // enumerated with prefixes "A " then "B ", the title is "B A Panel". Entries that are
            // not call activities, such as this panel itself, add nothing.
            foreach (var item in context.CurrentActivity)
            {
                if (item is CallActivityActivity)
                {
                    title = ((CallActivityActivity)item).TitlePrefix + title;
                }
            }

            return title;
        }

        /// <summary>
        ///     The panel help.
        /// </summary>
        public string PanelHelp
        {
            get
            {
                return GetValue<string>(PanelHelpProperty);
            }
            set
            {
                this.SetValue(PanelHelpProperty, value);
            }
        }

        /// <summary>
        /// Both collections are created up front, so on a new panel their getters return an empty
        /// list rather than null; validation and ExecuteValidation iterate them directly.
        /// </summary>
        public DisplayPanelActivity()
        {
            PanelProperties = new EntityCollection<DisplayPanelActivityItem>();
            PanelValidations = new EntityCollection<DisplayPanelActivityValidationItem>();
        }

        /// <summary>
        /// Validate the panel items
        /// </summary>
        /// <param name="validationItems"></param>
        /// <param name="cancellationTokenSource"></param>
        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems, null);
            // Each panel item with no mapped variable yields its own error, raised against the
            // item rather than the panel.
            foreach (var activity in PanelProperties)
            {
                if (string.IsNullOrEmpty(activity.MappedVariable))
                {
                    validationItems.Add(new ValidationError("Display panel item must have a mapped variable.", "Display Panel", ErrorLevel.Error, activity));
                }
            }
        }

        protected override Activity OnExecuteToNextNode(SequentialActivityContext context)
        {
            // Checking Count first keeps Peek from running on an empty stack.
            if (context.CurrentActivity.Count > 0
                && context.CurrentActivity.Peek() == this)
            {
                var activity = this.GetOutputActivity(DefaultOutput.Destination, context);
                // The panel is popped after its default output is resolved but before that
                // activity runs, so the next node sees the stack as it was before the panel was
                // entered.
                context.CurrentActivity.Pop();
                return activity.ExecuteToNextNode(context);
            }

            // On the first visit the panel records itself on the stack and returns itself, which
            // is where the run stops for the panel to be shown; the next call takes the branch
            // above.
            context.CurrentActivity.Push(this);
            return this;
        }
        #region public methods

        /// <summary>
        /// Execute item for activity
        /// </summary>
        /// <returns>Result message</returns>
        public string ExecuteValidation()
        {
            foreach (var item in PanelValidations)
            {
                // Items whose expression text is empty are skipped rather than evaluated.
                if (!string.IsNullOrEmpty(item.Expression.UIExpression))
                {
                    // Any nonzero result counts as a failed check. Items are tried in collection
                    // order, and the first failure's message is returned.
                    if (ExpressionManagement.EvaluateExpression(item.Expression) != 0)
                    {
                        return item.Message;
                    }
                }
            }

            // An empty string means every non-empty check evaluated to zero.
            return string.Empty;
        }
        #endregion

        #region Serialization Override
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            // The serializer is checked for null before the base class receives it.
            Arg.ValidateNotNull("serializer", serializer);

            base.SerializationStarted(serializer);
        }

        public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
        {
            base.SerializationCompleted(entityDataSerializer);
        }
        #endregion
    }
}
