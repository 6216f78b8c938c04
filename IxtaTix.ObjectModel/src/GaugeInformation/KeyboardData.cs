namespace IxtaTix.ObjectModel.GaugeInformation
{
    using System.Threading;
    using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.Programming;

    /// <summary>
    /// Holds every keyboard in the project. It is found through the application named "Keyboard",
    /// which is how Keyboard locates its siblings to give them unique names.
    /// </summary>
    public class KeyboardData : ApplicationDataBase
    {
        /// <summary>
        /// The XML element name for the Keyboard.
        /// </summary>
        public static readonly EntityClass KeyboardDataClass =
            new EntityClass("KeyboardData");

        /// <summary>
        /// Name of the <see cref="EntityProperty"/> for the "Keyboards" <see cref="EntityProperty"/>.
        /// </summary>
        public static readonly EntityProperty KeyboardsProperty =
            new EntityProperty(100, "Keyboards");

        /// <summary>
        /// Gets or sets the Keyboards.
        /// </summary>
        /// <value>The Keyboards.</value>
        public EntityCollection<Keyboard> Keyboards
        {
            get
            {
                return this.GetValue<EntityCollection<Keyboard>>(KeyboardData.KeyboardsProperty);
            }

            set
            {
                this.SetValue(KeyboardData.KeyboardsProperty, value);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyboardData"/> class.
        /// </summary>
        public KeyboardData()
        {
            Keyboards = new EntityCollection<Keyboard>();
        }

        /// <summary>
        /// Called when an application data object is validated.
        /// </summary>
        /// <param name="validationItems">Primary list to add any validation items to.</param>
        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            if (validationItems == null)
                return;
            // The cancellation token is not passed on to the base call, so the base validation
            // always runs with its default.
            base.OnValidate(validationItems);

            foreach (Keyboard keyboard in Keyboards)
            {
                // Keyboards with no buttons and keyboards with no image are both failures, and one
                // keyboard can report both errors.
                if (keyboard.Buttons.Count == 0)
                {
                    validationItems.Add(
                        new ValidationError(
                            "Keyboard \"" + keyboard.Name +
                            "\" does not have any buttons.  Add some buttons or delete the keyboard.",
                            "Validation Error", ErrorLevel.Failure, keyboard));
                }
                // This compares by reference to the Empty instance, so it relies on the image
                // cache returning ImageInstance.Empty for keys it cannot find.
                if (keyboard.ImageInstance == ImageInstance.Empty)
                {
                    validationItems.Add(
                        new ValidationError(
                            "Keyboard \"" + keyboard.Name +
                            "\" does not have an image.  Add an image or delete the keyboard.",
                            "Validation Error", ErrorLevel.Failure, keyboard));
                }
            }
        }
    }
}
