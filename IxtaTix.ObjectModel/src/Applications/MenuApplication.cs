/*
 * Defines the menu hardware application. The constructor registers its hardware actions, a
 * reserved string and the Menu.SecurityLevel variable, and Initialize swaps empty application data
 * for a new MenuData. The gather, validate and export overrides first call the base
 * implementation, then walk the MenuData's MenuDefinitions, treating each entry as a
 * MenuDataItemRoot. GetActionList supplies GoToMenu targets by flattening the menu tree of the
 * application named Menu into slash-separated paths, using the recursive AddMenuDefinition.
 */
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaTix.ObjectModel.Applications
{
    public class MenuApplication : HardwareApplication
    {
        /// <summary>
        /// GetActionList uses this name to find the menu application in the current configuration.
        /// GoToMenu serves both as an action name and as that action's data type.
        /// </summary>
        public const string MenuAppName = "Menu";
        public const string GoToMenu = "GoToMenu";

        public override System.Collections.Generic.List<Type> UserInterfaceTypes
        {
            // Both types are resolved by assembly-qualified name at run time, and a new list is
            // built on each read; Type.GetType returns null when a type cannot be loaded.
            get { return new System.Collections.Generic.List<Type> { Type.GetType("IxtaTix.WindowsClient.GaugeInformation.MenuAppPanel, IxtaTix.WindowsClient"), CommandUserInterfaceType }; }
        }

        public Type CommandUserInterfaceType
        {
            get { return Type.GetType("IxtaTix.WindowsClient.GaugeInformation.MenuStyleBuilderPanel, IxtaTix.WindowsClient"); }
        }

        public MenuApplication() : base(ApplicationTypes.Menu, "Menu Manager")
        {
            // Actions
            Actions.Add(new HardwareAction("MenuBack", EMPTY_TYPE, "") { ActionDataHelpText = "Move menu context back up one level." });
            Actions.Add(new HardwareAction("MenuPrev", EMPTY_TYPE, "") { ActionDataHelpText = "Move menu context back one item on this level." });
            Actions.Add(new HardwareAction("MenuNext", EMPTY_TYPE, "") { ActionDataHelpText = "Move menu context forward one item on this level." });
            Actions.Add(new HardwareAction("MenuSelect", EMPTY_TYPE, "") { ActionDataHelpText = "Select the menu item.   Moves to child level." });
            Actions.Add(new HardwareAction("MenuVariableSetMin", EMPTY_TYPE, "") { ActionDataHelpText = "Set variable to min value." });
            Actions.Add(new HardwareAction("MenuVariableSetMax", EMPTY_TYPE, "") { ActionDataHelpText = "Set variable to max value." });
            // This is the only action here with a data type, and GetActionList answers for that
            // type with the list of menu items.
            Actions.Add(new HardwareAction(GoToMenu, GoToMenu, "") { ActionDataHelpText = "Go to a specific menu item." });
            Actions.Add(new HardwareAction("MenuVariableAcceptValue", EMPTY_TYPE, "") { ActionDataHelpText = "Updates the database value from the in memory value." });

            // Strings
            ReservedStrings.Add("SelectMenuItemText", new HardwareReservedString("SelectMenuItemText", 64));

            // Variables
            Variables.Add("Menu.SecurityLevel", new HardwareVariable("Menu.SecurityLevel"));
        }

        protected override void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, string tarPath, List<FileDefinition> newList)
        {
        }

        protected override void Initialize(ApplicationInformation foundApp)
        {
            Arg.ValidateNotNull(nameof(foundApp), foundApp);

            // Only a placeholder ApplicationDataEmpty is replaced, so existing menu data survives.
            // The swap happens before base.Initialize, so the base runs with the MenuData already
            // in place.
            if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
            {
                foundApp.ApplicationDataEntity = new MenuData();
            }
            base.Initialize(foundApp);
        }

        public override void GatherStrings(ConfigurationRoot configurationRoot, StringsList strings)
        {
            base.GatherStrings(configurationRoot, strings);

            // The as-cast yields null when the app data is some other type, and then no menu
            // strings are gathered. Each definition is cast to MenuDataItemRoot, which throws if
            // an entry is another subclass.
            MenuData appData = GetAppData() as MenuData;
            if (appData != null)
            {
                foreach (MenuDataItemBase definition in appData.MenuDefinitions)
                {
                    ((MenuDataItemRoot)definition).GatherStrings(strings);
                }
            }
        }

        public override void GatherImages(ConfigurationRoot config, ImagesList images)
        {
            base.GatherImages(config, images);
            
            // Requires the app data to be a MenuData; each root definition adds its own images to
            // the list.
            MenuData appData = GetAppData() as MenuData;
            foreach (MenuDataItemBase definition in appData.MenuDefinitions)
            {
                ((MenuDataItemRoot)definition).GatherImages(images);
            }
        }

        public override void GatherFonts(ConfigurationRoot configurationRoot, FontsList fonts)
        {
            base.GatherFonts(configurationRoot, fonts);

            // Each root definition adds its own fonts to the list.
            MenuData appData = GetAppData() as MenuData;
            foreach (MenuDataItemBase definition in appData.MenuDefinitions)
            {
                ((MenuDataItemRoot)definition).GatherFonts(fonts);
            }
        }

        public override void Validate(ValidationItemCollection validationItems)
        {
            Arg.ValidateNotNull(nameof(validationItems), validationItems);

            base.Validate(validationItems);

            MenuData appData = GetAppData() as MenuData;
            // The foreach casts each definition to MenuDataItemRoot. A style of "Not Specified"
            // means none was chosen, and each missing style adds its own error before the
            // definition validates itself.
            foreach (MenuDataItemRoot d in appData.MenuDefinitions)
            {
                if (d.MenuStyleDisplay == "Not Specified")
                    validationItems.Add(new ValidationError("Menu \"" + d.Name + "\" does not have a Default Style.", "Validation Error", ErrorLevel.Error, d));

                if (d.MenuStyleSelectedDisplay == "Not Specified")
                    validationItems.Add(new ValidationError("Menu \"" + d.Name + "\" does not have a Default Selected Style.", "Validation Error", ErrorLevel.Error, d));

                d.Validate(validationItems);
            }
        }

        public override List<EntityBase> GetExportObjects(ApplicationInformation applicationInformation)
        {
            // A null argument returns null instead of the base list.
            if (applicationInformation == null)
                return null;

            // The top-level entries of MenuDefinitions, then the menu styles, are appended after
            // the base's export objects.
            List<EntityBase> ret = base.GetExportObjects(applicationInformation);

            MenuData appData = GetAppData() as MenuData;
            foreach (MenuDataItemBase item in appData.MenuDefinitions)
            {
                ret.Add(item);
            }
            foreach (MenuStyle style in appData.MenuStyles)
            {
                ret.Add(style);
            }
            return ret;
        }

        /// <summary>
        /// Returns a list of available values for the specified ActionDataType
        /// </summary>
        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            if (actionDataType == GoToMenu)
            {
                ConfigListItemCollection list = new ConfigListItemCollection();

                // Looks up the application named Menu in the current configuration instead of
                // using this instance's data. If that application is missing or its data is not a
                // MenuData, an empty list is returned.
                ApplicationInformation application = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications
                    .Where<ApplicationInformation>(item => item.ApplicationName == MenuAppName).FirstOrDefault();
                if (application != null)
                {
                    MenuData appData = application.ApplicationDataEntity as MenuData;
                    if (appData != null)
                    {
                        foreach (MenuDataItemBase definition in appData.MenuDefinitions)
                        {
                            AddMenuDefinition(definition.Name, list, definition);
                        }
                        return list;
                    }
                }
                return list;
            }
            else
            {
                return base.GetActionList(actionDataType);
            }
        }

        /// <summary>
        /// Walks the tree depth first, labelling each child as the parent path plus "/" plus the
        /// child's name, and adds a node after its children, using its GuidAsString and ObjectId.
        /// Nodes whose Parent is a MenuData are skipped. Example: for Main &gt; Settings &gt;
        /// Audio, called with "Main", it adds "Main/Settings/Audio", then "Main/Settings", and adds
        /// "Main" only if Main's Parent is not a MenuData.
        /// </summary>
        private void AddMenuDefinition(string name, ConfigListItemCollection moduleList, MenuDataItemBase module)
        {
            foreach (MenuDataItemBase child in module.MenuDataItems)
            {
                AddMenuDefinition(name + "/" + child.Name, moduleList, child);
            }
            if (!(module.Parent is MenuData))
            {
                moduleList.Add(name, module.GuidAsString, module.ObjectId);
            }
        }
    }
}
