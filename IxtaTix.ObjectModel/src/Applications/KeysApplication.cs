namespace IxtaTix.ObjectModel.Applications
{
    using System;
    using System.Collections.Generic;
    using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.Framework.Utility;
    using IxtaTix.ObjectModel.HardwareDefinitions;
    using IxtaTix.ObjectModel.Programming;

    /// <summary>
    ///   An application definition item for keys.
    /// </summary>
    public class KeysApplication : HardwareApplication
    {
        /// <summary>
        ///   The name of the application.
        /// </summary>
        public const string ApplicationNameString = "Keys";

        /// <summary>
        /// Plugin UI interface type. Overrides HardwareApplication.
        /// </summary>
        public override List<Type> UserInterfaceTypes
        {
            get { return new List<Type> { Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.KeySetupPanel, IxtaTix.WindowsClient") }; }
        }

        /// <summary>
        ///   A constructor.
        /// </summary>
        public KeysApplication()
          : base(ApplicationTypes.Keys, "Key Manager")
        {
            // The deprecated actions stay registered so that configurations which still use them
            // keep their bindings.
            this.Actions.Add(new HardwareAction("Enable Key Hold", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Deprecated" });
            this.Actions.Add(new HardwareAction("Disable Key Hold", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Deprecated" });

            this.Actions.Add(new HardwareAction("Enable Key Up", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Deprecated" });
            this.Actions.Add(new HardwareAction("Disable Key Up", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Deprecated" });

            this.Actions.Add(new HardwareAction("Enable Key Repeat", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Deprecated" });
            this.Actions.Add(new HardwareAction("Disable Key Repeat", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Deprecated" });

            // The dictionary key is the script name, and the value names the device variable it
            // maps to.
            this.Variables.Add("keys.keystate", new HardwareVariable("KeyManager.KeyState"));
            // The repeat rate variable is offered only on the listed hardware.
            this.Variables.Add("keys.repeatRate", new HardwareVariable("KeyManager.KeyRepeatRate") { IncludedHardware = "PowerCore,PowerCore-Advanced"});
        }

        /// <summary>
        /// Callback to process the application generate the keys file.
        /// </summary>
        /// <param name="configuration">The local configroot.</param>
        /// <param name="serializer">The serializer.</param>
        /// <param name="tarPath">The local TAR path for files.</param>
        /// <param name="newList">The existing file list.</param>
        protected override void OnGenerateConfiguration(
            ConfigurationRoot configuration, EntityDataSerializer serializer, string tarPath, List<FileDefinition> newList)
        {
        }

        /// <summary>
        /// Initializes a keys application entity.
        /// </summary>
        /// <param name="foundApp">The ApplicationInformation to initialize.</param>
        /// <exception cref="ArgumentNullException">foundApp was null.</exception>
        protected override void Initialize(ApplicationInformation foundApp)
        {
            // Throws ArgumentNullException, unlike the keyboard application, which returns
            // quietly.
            Arg.ValidateNotNull("foundApp", foundApp);

            // The data entity is set before calling the base so the base sees KeyData rather than
            // the empty placeholder.
            if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
            {
                foundApp.ApplicationDataEntity = new KeyData();
            }

            base.Initialize(foundApp);
        }
    }
}
