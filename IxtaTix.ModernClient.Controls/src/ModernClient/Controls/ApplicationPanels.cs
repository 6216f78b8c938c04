/*
 * Builds a fixed catalog of panel and dialog descriptors, each a public static DisplayPanelData
 * that pairs display text and menu metadata with the WinForms and/or WPF control type that
 * presents it. Control types are looked up at runtime by assembly-qualified name through
 * Type.GetType, which returns null when a type cannot be found, so an unresolved name leaves that
 * property null instead of throwing. WinForms icons are images read from this assembly's
 * Resources, while WPF icons are given only as resource keys. Each field is one shared instance,
 * so any change a caller makes to its properties is seen by every later reader.
 */
using IxtaTix.ModernClient.Controls.Properties;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.HardwareDefinitions;
using System;
using System.Linq;

namespace IxtaTix.ModernClient.Controls
{
    /// <summary>
    /// Contains only static field initializers, which run no later than the first read of any field
    /// and also evaluate every Resources icon referenced below.
    /// </summary>
    public static class ApplicationPanels
    {
        /// <summary>
        /// Names both a WPF and a WinForms type but sets no InitType, Group or icon, so those keep
        /// their defaults: null for the icon fields and Group, and the enum's default value for
        /// InitType.
        /// </summary>
        public static DisplayPanelData ConfigurationInfoPanelData = new DisplayPanelData()
        {
            Title = "Configuration",
            Description = "Display the Diagnostics console.",
            WPFFormsType = Type.GetType("IxtaTix.ModernClient.ConfigurationPanels.ConfigurationInfo.ConfigurationInfoControl,IxtaTix.ModernClient"),
            WinFormsType = Type.GetType("IxtaTix.WindowsClient.Framework.ConfigurationInfoPanel, IxtaTix.WindowsClient"),
            FindAllReferencesPriority = 5
        };
        /// <summary>
        /// Names only a WinForms type, so WPFFormsType stays null and there is no WPF control to
        /// create for this entry.
        /// </summary>
        public static DisplayPanelData ConnectionsSetupPanelData = new DisplayPanelData()
        {
            Title = "Connections",
            Description = "Display Connections and Protocols",
            WinFormsType = Type.GetType("IxtaTix.WindowsClient.DeviceInformation.DeviceSetupPanel, IxtaTix.WindowsClient"),
            FindAllReferencesPriority = 5
        };
        /// <summary>
        /// The only entry with FindAllReferencesPriority 6. Every other entry in the catalog uses
        /// 5.
        /// </summary>
        public static DisplayPanelData ApplicationSetupPanelData = new DisplayPanelData()
        {
            Title = "Applications",
            Description = "Display Application Configuration and Properties",
            WPFFormsType = Type.GetType("IxtaTix.ModernClient.ConfigurationPanels.Applications.ApplicationsViewerControl,IxtaTix.ModernClient"),

            WinFormsType = Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationSetupPanel, IxtaTix.WindowsClient"),
            FindAllReferencesPriority = 6
        };
        /// <summary>
        /// Has the same shape as the configuration entry, with both control types named. The order
        /// of the two assignments in the object initializer makes no difference because they set
        /// independent properties.
        /// </summary>
        public static DisplayPanelData PageDesignerSetupPanelData = new DisplayPanelData()
        {
            Title = "Page Designer",
            Description = "Display Pages and Views",
            WinFormsType = Type.GetType("IxtaTix.WindowsClient.GaugeInformation.ScreenDesigner, IxtaTix.WindowsClient"),
            WPFFormsType = Type.GetType("IxtaTix.ModernClient.ConfigurationPanels.PageDesigner.PageDesignerControl,IxtaTix.ModernClient"),
            FindAllReferencesPriority = 5
        };
        /// <summary>
        /// Names only a WinForms type, like the connections entry. The type string is resolved
        /// against the IxtaTix.WindowsClient assembly, and if no type is found the property is
        /// null.
        /// </summary>
        public static DisplayPanelData LibrarySetupPanelData = new DisplayPanelData()
        {
            Title = "Library",
            Description = "Display Library (UOM, J1939, etc.)",
            WinFormsType = Type.GetType("IxtaTix.WindowsClient.DatabaseUI.DatabaseSetupPanel, IxtaTix.WindowsClient"),
            FindAllReferencesPriority = 5
        };
        /// <summary>
        /// The last of the six setup panels that set no InitType, Group or icons. The tool entries
        /// that follow set all three.
        /// </summary>
        public static DisplayPanelData ProgrammingSetupPanelData = new DisplayPanelData()
        {
            Title = "Programming",
            Description = "Display Programming Components",
            WinFormsType = Type.GetType("IxtaTix.WindowsClient.Programming.ProgrammingibraryPanel, IxtaTix.WindowsClient"),
            FindAllReferencesPriority = 5
        };
        /// <summary>
        /// The first of the menu-tool entries, carrying an InitType, a WinForms Image from
        /// Resources and a WPF icon key. Its "Load and Install" group appears on no other entry.
        /// </summary>
        public static DisplayPanelData ValidationPanelData = new DisplayPanelData()
        {
            Title = "Validate Configuration...",
            InitType = InitType.Initialize,
            IconWinforms = Resources.Validate,
            IconWPFResourceName = "ValidateIcon",
            Group = "Load and Install",
            Description = "Validate the current configuration.",
            WinFormsType = Type.GetType("IxtaTix.WindowsClient.Framework.ValidateConfigurationForm, IxtaTix.WindowsClient"),
            WPFFormsType = Type.GetType("IxtaTix.ModernClient.RootUI.ValidateConfigurationControl, IxtaTix.ModernClient"),
            FindAllReferencesPriority = 5
        };
        /// <summary>
        /// Opens modally and names only a WinForms type. This entry and the next four share the
        /// "Import and Export" group string, so all five carry the same Group value.
        /// </summary>
        public static DisplayPanelData ExportComponentsPanelData = new DisplayPanelData()
        {
            Title = "Export Configuration Components...",
            InitType = InitType.ShowDialog,
            IconWinforms = Resources.Export_image2,
            IconWPFResourceName = "ExportIcon",
            Group = "Import and Export",
            Description = "Export items from the configuration to a portable file.",
            WinFormsType = Type.GetType("IxtaTix.WindowsClient.Framework.ExportComponentsForm, IxtaTix.WindowsClient"),
            FindAllReferencesPriority = 5
        };
        /// <summary>
        /// Matches the export entry in group, InitType and priority, and differs only in form type,
        /// icon and texts.
        /// </summary>
        public static DisplayPanelData ImportComponentsPanelData = new DisplayPanelData()
        {
            Title = "Import Configuration Components...",
            InitType = InitType.ShowDialog,
            IconWinforms = Resources.Import_image2,
            IconWPFResourceName = "ImportIcon",
            Group = "Import and Export",
            Description = "Import items from a previously exported file.",
            WinFormsType = Type.GetType("IxtaTix.WindowsClient.Framework.ImportComponentsForm, IxtaTix.WindowsClient"),
            FindAllReferencesPriority = 5
        };
        /// <summary>
        /// The WPF icon is given only as a resource key. Whether that key exists in a WPF resource
        /// dictionary is not checked here.
        /// </summary>
        public static DisplayPanelData TextExportImportPanelData = new DisplayPanelData()
        {
            Title = "Export/Import Language Strings...",
            InitType = InitType.ShowDialog,
            IconWinforms = Resources.Text2,
            IconWPFResourceName = "TextIcon",
            Group = "Import and Export",
            Description = "Import or Export text values for all languages",
            WinFormsType = Type.GetType("IxtaTix.WindowsClient.Framework.TextExportImport, IxtaTix.WindowsClient"),
            FindAllReferencesPriority = 5
        };

        /// <summary>
        /// IconWinforms reads a property of the generated Resources class, and that property is
        /// evaluated when this initializer runs.
        /// </summary>
        public static DisplayPanelData RecordedParametersPanelData = new DisplayPanelData()
        {
            Title = "Select Parameters From Recording...",
            InitType = InitType.ShowDialog,
            IconWinforms = Resources.Recording,
            IconWPFResourceName = "RecordingIcon",
            Group = "Import and Export",
            Description = "Select J1939 items from an existing recording",
            WinFormsType = Type.GetType("IxtaTix.WindowsClient.Framework.RecordedParametersForm, IxtaTix.WindowsClient"),
            FindAllReferencesPriority = 5
        };

        /// <summary>
        /// The WinForms form comes from a different namespace than the Framework dialogs around it.
        /// It is still resolved the same way, by assembly-qualified name.
        /// </summary>
        public static DisplayPanelData GlobalStringEditPanelData = new DisplayPanelData()
        {
            Title = "Global String Editor...",
            InitType = InitType.ShowDialog,
            IconWinforms = Resources.Portrait,
            IconWPFResourceName = "GlobalStringsIcon",
            Group = "Import and Export",
            Description = "Edits the language strings present in the configuration.",
            WinFormsType = Type.GetType("IxtaTix.WindowsClient.SimplifiedUserInterfaces.Components.LanguageEditForm, IxtaTix.WindowsClient"),
            FindAllReferencesPriority = 5
        };
        /// <summary>
        /// The first of the three "Other Tools" entries. Like the import and export tools, it opens
        /// with ShowDialog.
        /// </summary>
        public static DisplayPanelData SearchByNamePanelData = new DisplayPanelData()
        {
            Title = "Search Configuration...",
            InitType = InitType.ShowDialog,
            IconWinforms = Resources.find,
            IconWPFResourceName = "SearchIcon",
            Group = "Other Tools",
            Description = "Search the configuration for named items.",
            WinFormsType = Type.GetType("IxtaTix.WindowsClient.Framework.SearchByNameDialog, IxtaTix.WindowsClient"),
            FindAllReferencesPriority = 5
        };
        /// <summary>
        /// The only entry that uses InitType.Show; every other entry that sets InitType uses
        /// ShowDialog or Initialize.
        /// </summary>
        public static DisplayPanelData DebugPanelData = new DisplayPanelData()
        {
            Title = "Debug Console...",
            InitType = InitType.Show,
            IconWinforms = Resources.rulers_024,
            IconWPFResourceName = "DebugConsoleIcon",
            Group = "Other Tools",
            Description = "Display the debug console.",
            WinFormsType = Type.GetType("IxtaTix.WindowsClient.Framework.DebugForm, IxtaTix.WindowsClient"),
            FindAllReferencesPriority = 5
        };
        /// <summary>
        /// One of exactly two entries using InitType.Initialize, the other being the validation
        /// entry. The field name ends in ConfigurationData rather than PanelData, but it is the
        /// same DisplayPanelData type.
        /// </summary>
        public static DisplayPanelData UnusedItemsConfigurationData = new DisplayPanelData()
        {
            Title = "Search Unused items...",
            InitType = InitType.Initialize,
            IconWinforms = Resources.Empty_dustbin,
            IconWPFResourceName = "TrashIcon",
            Group = "Other Tools",
            Description = "Search for unused variables and events.",
            WinFormsType = Type.GetType("IxtaTix.WindowsClient.Framework.UnusedItemsConfigurationForm, IxtaTix.WindowsClient"),
            FindAllReferencesPriority = 5
        };
        /// <summary>
        /// Begins the connection setup dialogs, whose WinForms forms come from the
        /// IxtaTix.ObjectModel assembly rather than IxtaTix.WindowsClient. This is the only entry
        /// with IsWinForms set to true; all others are false, either set explicitly or by default.
        /// </summary>
        public static DisplayPanelData EditHttpTcpIpConduitSetupConfigData = new DisplayPanelData()
        {
            Title = "Configure HTTP TCP/IP Setup...",
            InitType = InitType.ShowDialog,
            Description = "Set where to look for a display.",
            WPFFormsType = Type.GetType("IxtaTix.ModernClient.Controls.Views.Dialogs.EditTcpIpSetupConfig, IxtaTix.ModernClient.Controls"),
            WinFormsType = Type.GetType("IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.EditTcpipSetupForm, IxtaTix.ObjectModel"),
            IsWinForms = true,
            FindAllReferencesPriority = 5
        };
        /// <summary>
        /// Names both control types and sets IsWinForms to false, which sets it apart from the HTTP
        /// entry above.
        /// </summary>
        public static DisplayPanelData EditEcomConduitSetupConfigData = new DisplayPanelData()
        {
            Title = "Configure Ecom Connection Setup...",
            InitType = InitType.ShowDialog,
            Description = "Set where to look for a display.",
            WPFFormsType = Type.GetType("IxtaTix.ModernClient.Controls.Views.Dialogs.EditEcomSetupConfig, IxtaTix.ModernClient.Controls"),
            WinFormsType = Type.GetType("IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.EditEcomSetupForm, IxtaTix.ObjectModel"),
            IsWinForms = false,
            FindAllReferencesPriority = 5
        };
        /// <summary>
        /// Only the two type strings decide which dialog is created. Title is display text and
        /// plays no part in the lookup.
        /// </summary>
        public static DisplayPanelData EditKvaserConduitSetupConfigData = new DisplayPanelData()
        {
            Title = "Configure Sauer Danfoss Connection Setup...",
            InitType = InitType.ShowDialog,
            Description = "Set where to look for a display.",
            WPFFormsType = Type.GetType("IxtaTix.ModernClient.Controls.Views.Dialogs.EditKvaserSetupConfig, IxtaTix.ModernClient.Controls"),
            WinFormsType = Type.GetType("IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.EditKvaserSetupForm, IxtaTix.ObjectModel"),
            IsWinForms = false,
            FindAllReferencesPriority = 5
        };
        /// <summary>
        /// Shares its Description text with every other connection setup entry, so only Title
        /// distinguishes these entries when shown to a user.
        /// </summary>
        public static DisplayPanelData EditRP1210ConduitSetupConfigData = new DisplayPanelData()
        {
            Title = "Configure RP1210 Connection Setup...",
            InitType = InitType.ShowDialog,
            Description = "Set where to look for a display.",
            WPFFormsType = Type.GetType("IxtaTix.ModernClient.Controls.Views.Dialogs.EditRP1210SetupConfig, IxtaTix.ModernClient.Controls"),
            WinFormsType = Type.GetType("IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.EditRP1210SetupForm, IxtaTix.ObjectModel"),
            IsWinForms = false,
            FindAllReferencesPriority = 5
        };
        /// <summary>
        /// If Type.GetType returns null for either string, only that one property is null and the
        /// other type is unaffected.
        /// </summary>
        public static DisplayPanelData EditUSBHidConduitSetupConfigData = new DisplayPanelData()
        {
            Title = "Configure USB Connection Setup...",
            InitType = InitType.ShowDialog,
            Description = "Set where to look for a display.",
            WPFFormsType = Type.GetType("IxtaTix.ModernClient.Controls.Views.Dialogs.EditUSBSetupConfig, IxtaTix.ModernClient.Controls"),
            WinFormsType = Type.GetType("IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.EditUSBSetupForm, IxtaTix.ObjectModel"),
            IsWinForms = false,
            FindAllReferencesPriority = 5
        };

        /// <summary>
        /// A modal setup dialog with IsWinForms false, like every connection entry except HTTP.
        /// </summary>
        public static DisplayPanelData EditProtoBufConduitSetupConfigData = new DisplayPanelData()
        {
            Title = "Configure ProtoBuf Setup...",
            InitType = InitType.ShowDialog,
            Description = "Set where to look for a display.",
            WPFFormsType = Type.GetType("IxtaTix.ModernClient.Controls.Views.Dialogs.EditTcpIpSetupConfig, IxtaTix.ModernClient.Controls"),
            WinFormsType = Type.GetType("IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.EditTcpipSetupForm, IxtaTix.ObjectModel"),
            IsWinForms = false,
            FindAllReferencesPriority = 5
        };
        /// <summary>
        /// Names only a WPF type, so WinFormsType stays null, which agrees with IsWinForms being
        /// false. The dialog type is resolved from IxtaTix.ModernClient.Controls, the same assembly
        /// as this class.
        /// </summary>
        public static DisplayPanelData TargetGenerationDialogConfigData = new DisplayPanelData()
        {
            Title = "Create and Load IxtaTix Firmware...",
            InitType = InitType.ShowDialog,
            Description = "Generate and Load IxtaTixPrograms.",
            WPFFormsType = Type.GetType("IxtaTix.ModernClient.Controls.Views.Main.FirmwareGenerationDialog, IxtaTix.ModernClient.Controls"),
            IsWinForms = false,
            FindAllReferencesPriority = 5
        };
        /// <summary>
        /// The last descriptor, WPF-only like the firmware entry. Both name types in this same
        /// assembly, resolved by string like all the others.
        /// </summary>
        public static DisplayPanelData RemoteDialogConfigData = new DisplayPanelData()
        {
            Title = "Remote Tools...",
            InitType = InitType.ShowDialog,
            Description = "Remote Diagnostics Panel",
            WPFFormsType = Type.GetType("IxtaTix.ModernClient.Controls.Views.RemoteDiagnostics.RemoteDiagnosticsDialog, IxtaTix.ModernClient.Controls"),
            IsWinForms = false,
            FindAllReferencesPriority = 5
        };
    }
}
