using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Properties;
using SD = System.Drawing;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// Abstract <c>ApplicationWidget</c> class.
    /// </summary>
    /// <remarks>
    /// Contains application-related properties and validation operations.
    /// </remarks>
    public abstract class ApplicationWidget : PositionedObject
    {

        /// <summary>
        /// Overrides property Icon.
        /// </summary>
        /// <remarks>
        /// Returns the picture resource used as the widget's icon.
        /// </remarks>
        public override SD.Image Icon => Resources.picture;

        /// <summary>
        /// Overrides property that references stringInstanceSet.
        /// </summary>
        /// <remarks>
        /// Overrides operation that verifies languages and assigns the
        /// ApplicationType value to every language entry of stringInstanceSet.
        /// </remarks>
        public override List<StringInstanceSet> Strings
        {
            get
            {
                // The base list is extended rather than replaced, so strings from the base class
                // stay and this widget's set is appended after them.
                var strings = base.Strings;
                // A null set is replaced so the widget always contributes one entry to the list.
                if (stringInstanceSet == null) stringInstanceSet = new StringInstanceSet();
                strings.Add(stringInstanceSet);

                // Languages are verified first so the set has an entry per configured language
                // before the loop indexes into it.
                ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(stringInstanceSet);

                // Every language holds the same value: the label text is the application type, not
                // a translated string. Writing only on difference avoids needless property
                // changes.
                for (var i = 0; i < ConfigurationService.CurrentConfiguration.CultureConfiguration.Languages.Count; i++)
                    if (stringInstanceSet[i].Value != ApplicationType)
                        stringInstanceSet[i].Value = ApplicationType;

                // Each read rebuilds the entries from ApplicationType, so a changed type shows up
                // the next time Strings is read.
                return strings;
            }
        }

        /// <summary>
        /// Overrides property TypeDescription.
        /// </summary>
        /// <value>
        /// Application Widget
        /// </value>
        /// <remarks>
        /// Overrides property TypeDescription.
        /// </remarks>
        /// <inheritdoc />
        public override string TypeDescription => "Application Widget";

        /// <summary>
        /// Overrides property GripType.
        /// </summary>
        /// <value>
        /// GripType.All
        /// </value>
        /// <remarks>
        /// Overrides property GripType.
        /// </remarks>
        public override GripType GripType => GripType.All;

        /// <summary>
        /// Gets/Sets property ApplicationType.
        /// </summary>
        public string ApplicationType
        {
            get => GetValue<string>(ApplicationTypeProperty);
            set
            {
                // Stored through the entity property so it serializes as a string-value element
                // under id 301.
                SetValue(ApplicationTypeProperty, value);
            }
        }

        /// <summary>
        /// Member variable stringInstanceSet.
        /// </summary>
        private StringInstanceSet stringInstanceSet = new StringInstanceSet();

        #region Constructor

        /// <summary>
        /// <c>ApplicationWidget</c> Constructor.
        /// </summary>
        /// <remarks>
        /// Constructor for creating a new instance of class ApplicationWidget.
        /// </remarks>
        protected ApplicationWidget()
        {
            // Default footprint is 200 wide by 100 high; SetBounds can change it later.
            Height = 100;
            Width = 200;
            DisplayName = "Application Widget";
        }
        #endregion

        /// <summary>
        /// Hides the ApplicationType property from editing.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            // A null descriptor is treated as not editable instead of being passed to the base
            // class.
            if (info == null) return false;

            // In this class the application type is never offered for editing; derived classes
            // decide how it is chosen.
            if (info.PropertyName == ApplicationTypeProperty.PropertyName)
            {
                // We don't want end users to edit this directly
                return false;
            }

            return base.OnAddEditableProperty(info);
        }

        /// <summary>
        /// Adds an application drawing primitive sized to the widget.
        /// </summary>
        /// <param name="modes"></param>
        /// <param name="currentFrame"></param>
        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            // Base primitives are generated first, so the application placeholder is added after
            // them in the list.
            base.OnGenerateDrawingPrimitives(modes, currentFrame);

            // The placeholder takes the widget's current size, so it always fills the reserved
            // area.
            var appPrimitive = new AppDrawingPrimitive
            {
                DrawingMode = modes,
                Height = Height,
                Width = Width
            };
            Primitives.Add(appPrimitive);
        }

        /// <summary>
        /// Overrides OnValidate operation.
        /// </summary>
        /// <param name="validationItems"></param>
        /// <param name="cancellationTokenSource"></param>
        protected override void OnValidate(ValidationItemCollection validationItems,
            CancellationTokenSource cancellationTokenSource = null)
        {
            // If we have an invalid arg, don't do anything
            if (validationItems == null) return;

            // Base validation runs first, so its items come before the missing-application error.
            base.OnValidate(validationItems);

            // Both null and empty count as no application chosen, which is reported at error
            // level.
            if (string.IsNullOrEmpty(ApplicationType))
                validationItems.Add(new ValidationError("Application Widget must have a valid application", "Gauge",
                    ErrorLevel.Error,
                    this));
        }

        /// <summary>
        /// Overrides property Bounds.
        /// </summary>
        /// <value>
        /// Rectangle(X, Y, width, height)
        /// </value>
        /// <remarks>
        /// Overrides operation that gets location, height and width.
        /// </remarks>
        public override Rectangle Bounds => new Rectangle(X, Y, Width, Height);

        /// <summary>
        /// Overrides operation SetBounds.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <remarks>
        /// Overrides operation that sets height and width values.
        /// </remarks>
        public override void SetBounds(int width, int height)
        {
            // Only size changes here; the position stays at X and Y.
            Height = height;
            Width = width;
        }

        /// <summary>
        /// Represents the application type for the entity property.
        /// </summary>
        /// <remarks>This property defines the type of application associated with the widget.
        /// It serializes the property as a string-value element.</remarks>
        public static readonly EntityProperty ApplicationTypeProperty =
            new EntityProperty(301, "ApplicationType", "Type", "Customize")
        {
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };
    }
}
