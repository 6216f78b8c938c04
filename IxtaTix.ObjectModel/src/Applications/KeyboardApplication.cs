/*
 * Sets up the keyboard application, which registers keyboard-navigation actions and script
 * functions and then serves one KeyboardData entity to the configuration's validation, string,
 * font, image and export passes. Most methods find that entity by looking up the keyboard
 * application in ConfigurationService.CurrentConfiguration, so they share that global state rather
 * than carrying data between calls. Initialize puts a KeyboardData in place of an
 * ApplicationDataEmpty, and the later casts to KeyboardData depend on that. GatherStrings and
 * GatherFonts both build the same character string from the Character-type keys, so the text and
 * its fonts cover the same glyphs.
 */
namespace IxtaTix.ObjectModel.Applications
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using IxtaTix.ObjectModel.CultureInformation;
    using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.GaugeInformation;
    using IxtaTix.ObjectModel.HardwareDefinitions;
    using IxtaTix.ObjectModel.Programming;

    /// <summary>
    ///   The application for setup the Keyboard Behavior and Appearance.
    /// </summary>
    public class KeyboardApplication : HardwareApplication
    {
        /// <summary>
        ///   The application description string.
        /// </summary>
        public const string ApplicationDescriptionString = "Keyboard Manager";

        /// <summary>
        ///   Constructs the base application.
        /// </summary>
        public KeyboardApplication()
          : base(ApplicationTypes.Keyboard, ApplicationDescriptionString)
        {
            // The six actions take no data (EMPTY_TYPE with an empty string) and act on the
            // keyboard's current selection and its text variable.
            this.Actions.Add(new HardwareAction("PreviousKey", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Move keyboard selection back one key." });
            this.Actions.Add(new HardwareAction("NextKey", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Move keyboard selection forward one key." });
            this.Actions.Add(new HardwareAction("PreviousRow", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Move keyboard selection back one row." });
            this.Actions.Add(new HardwareAction("NextRow", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Move keyboard selection forward one row." });
            this.Actions.Add(new HardwareAction("TakeThisKey", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Activate the Key.  Adds character to variable OR fires behavior depending on key type." });
            this.Actions.Add(new HardwareAction("ClearKeyboardText", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Clear the variable." });

            // Each function name here is the action name with a "keyboard" prefix; the dictionary
            // key must equal ScriptItemName, and a second Add with the same key would throw.
            this.ProgrammingFunctions.Add("keyboardPreviousKey", new ScriptInfo { ScriptItemSignature = "<b>keyboardPreviousKey</b>()", ScriptItemDescription = "<i>Move keyboard back one key</i>", ScriptItemReturnValue = "void", ScriptItemName = "keyboardPreviousKey" });
            this.ProgrammingFunctions.Add("keyboardNextKey", new ScriptInfo { ScriptItemSignature = "<b>keyboardNextKey</b>()", ScriptItemDescription = "<i>Move keyboard forward one key</i>", ScriptItemReturnValue = "void", ScriptItemName = "keyboardNextKey" });
            this.ProgrammingFunctions.Add("keyboardPreviousRow", new ScriptInfo { ScriptItemSignature = "<b>keyboardPreviousRow</b>()", ScriptItemDescription = "<i>Move Keyboard up one row.  If on the top row will go to bottom row</i>", ScriptItemReturnValue = "void", ScriptItemName = "keyboardPreviousRow" });
            this.ProgrammingFunctions.Add("keyboardNextRow", new ScriptInfo { ScriptItemSignature = "<b>keyboardNextRow</b>()", ScriptItemDescription = "<i>Move keyboard down one row. if on bottom row will return to top row.</i>", ScriptItemReturnValue = "void", ScriptItemName = "keyboardNextRow" });
            this.ProgrammingFunctions.Add("keyboardTakeThisKey", new ScriptInfo { ScriptItemSignature = "<b>keyboardTakeThisKey</b>()", ScriptItemDescription = "<i>Accept the current key into the keyboard buffer or process key comand</i>", ScriptItemReturnValue = "void", ScriptItemName = "keyboardTakeThisKey" });
            this.ProgrammingFunctions.Add("keyboardClearKeyboardText", new ScriptInfo { ScriptItemSignature = "<b>keyboardClearKeyboardText</b>()", ScriptItemDescription = "<i>Clear the text from the keyboard</i>", ScriptItemReturnValue = "void", ScriptItemName = "keyboardClearKeyboardText" });
        }

        /// <summary>
        ///   The UI Plugin type.
        /// </summary>
        public override System.Collections.Generic.List<System.Type> UserInterfaceTypes
        {
            get
            {
                // Type.GetType returns null rather than throwing when the client assembly cannot
                // be loaded, so the list may hold a single null entry.
                return new System.Collections.Generic.List<System.Type> { System.Type.GetType("IxtaTix.WindowsClient.GaugeInformation.KeyboardAppPanel, IxtaTix.WindowsClient") };
            }
        }

        /// <summary>
        /// Called for validation of the entity.
        /// </summary>
        /// <param name="validationItems">
        /// The validationItems.
        /// </param>
        public override void Validate(IxtaTix.ObjectModel.Framework.ValidationItemCollection validationItems)
        {
            // A null collection skips both the base checks and the keyboard data checks.
            if (validationItems == null)
            {
                return;
            }

            base.Validate(validationItems);
            // The data to validate is found by the Keyboard type name in the current
            // configuration, not taken from this instance.
            var keyboardApp = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.Where(app => app.ApplicationName == ApplicationTypes.Keyboard.ToString()).FirstOrDefault();
            // With no keyboard application in the configuration, only the base validation runs.
            if (keyboardApp != null)
            {
                ((KeyboardData)keyboardApp.ApplicationDataEntity).Validate(validationItems);
            }
        }

        /// <summary>
        /// Initialize a new keyboard data entity if empty.
        /// </summary>
        /// <param name="foundApp">
        /// The ApplicationInformation to initialize.
        /// </param>
        protected override void Initialize(ApplicationInformation foundApp)
        {
            if (foundApp == null)
            {
                return;
            }

            // Here the base runs before the empty data is replaced, the reverse of the order
            // KeysApplication uses.
            base.Initialize(foundApp);

            // The check is on the exact type, so only a plain ApplicationDataEmpty is replaced;
            // data already in place is kept.
            if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
            {
                foundApp.ApplicationDataEntity = new KeyboardData();
            }
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        ///  Gather strings from this application.
        /// </summary>
        /// <param name="configurationRoot">
        /// The configurationRoot.
        /// </param>
        /// <param name="strings">
        /// The strings.
        /// </param>
        public override void GatherStrings(ConfigurationRoot configurationRoot, StringsList strings)
        {
            // Gather from the base class first.
            base.GatherStrings(configurationRoot, strings);

            // Returns null when the application is missing or its data is not KeyboardData; the
            // base strings are still gathered in that case.
            KeyboardData data = this.GetKeyboardData();
            if (data == null)
            {
                return;
            }
            var chars = new StringBuilder();

            // For example, keys 'A', 'B' and a command key give "AB", because only Character keys
            // add their KeyData.
            GatherKeyboardButtonChars(data, chars);

            // Each instance that VerifyLanguages leaves in the set gets the same character string,
            // so every language carries identical keyboard text.
            var stringSet = new StringInstanceSet();
            ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(stringSet);
            foreach (var stringInstance in stringSet.StringInstances)
            {
                stringInstance.Value = chars.ToString();
            }

            strings.Add(stringSet);
        }

        /// <summary>
        /// Gathers the associated fonts based on the usage of the application.
        /// </summary>
        /// <param name="configurationRoot">The configuration root containing the schema.</param>
        /// <param name="fonts">The fonts list to gather into.</param>
        public override void GatherFonts(ConfigurationRoot configurationRoot, FontsList fonts)
        {
            // Both arguments must be non-null, or nothing is gathered, not even from the base.
            if (configurationRoot == null || fonts == null)
            {
                return;
            }

            // Gather from the base class first.
            base.GatherFonts(configurationRoot, fonts);

            KeyboardData data = this.GetKeyboardData();
            if (data == null)
            {
                return;
            }

            StringBuilder chars = new StringBuilder();
            GatherKeyboardButtonChars(data, chars);

            // Every language maps to the same character string; Dictionary.Add throws if two
            // languages share a name.
            var languageValues = new Dictionary<string, string>();
            var languages = ConfigurationService.CurrentConfiguration.CultureConfiguration.Languages;
            foreach (Language language in languages)
            {
                languageValues.Add(language.Name, chars.ToString());
            }

            // Gather from all instances being used.
            var boardWidgets = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenObjectList.Where(n => n.Tag.GetType() == typeof(KeyboardWidget)).Select(n => n.Tag);
            // Only tags whose exact type is KeyboardWidget are taken, and a keyboard with no
            // OutputString adds no fonts.
            foreach (KeyboardWidget boardWidget in boardWidgets)
            {
                if (!string.IsNullOrEmpty(boardWidget.OutputString))
                {
                    // A text widget is linked to a keyboard when its ReservedString equals the
                    // keyboard's OutputString, so the fonts of the text that shows typed
                    // characters must hold every key glyph.
                    var textWidgets = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenObjectList.Where(n => n.Tag.GetType() == typeof(TextWidget) && (n.Tag as TextWidget).ReservedString == boardWidget.OutputString).Select(n => n.Tag);

                    foreach (TextWidget textWidget in textWidgets)
                    {
                        // Get the font instance for the text widget.
                        fonts.Add(ConfigurationService.CurrentConfiguration.CultureConfiguration.FontGroups.FindByKey(textWidget.FontGroup) as FontGroup, textWidget.FontHeight, false, languageValues);
                    }
                }
            }
        }

        /// <summary>
        /// Gathers the keyboard button chars and puts them in the StringBuilder.
        /// </summary>
        /// <param name="data">The keyboard ApplicationData.</param>
        /// <param name="chars">The StringBuilder to put the found values into.</param>
        private static void GatherKeyboardButtonChars(KeyboardData data, StringBuilder chars)
        {
            // Keyboards and buttons are walked in order, so the string follows keyboard order and
            // then button order, and repeated characters stay repeated.
            foreach (IxtaTix.ObjectModel.GaugeInformation.Keyboard keyboard in data.Keyboards)
            {
                foreach (IxtaTix.ObjectModel.GaugeInformation.KeyboardButton kb in keyboard.Buttons)
                {
                    if (kb.KeyType == KeyType.Character)
                    {
                        chars.Append(kb.KeyData);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the entry whose ApplicationName matches this instance's name and returns its data
        /// as KeyboardData, or null when there is no entry or the data is another type.
        /// </summary>
        private IxtaTix.ObjectModel.GaugeInformation.KeyboardData GetKeyboardData()
        {
            // use FirstOrDefault so we don't crash when there is no kyeboard app
            IxtaTix.ObjectModel.Programming.ApplicationInformation foundApp = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.ApplicationName == ApplicationName);
            if (foundApp == null)
            {
                return null;
            }

            return foundApp.ApplicationDataEntity as KeyboardData;
        }

        /// <summary>
        /// Adds to the base export list each keyboard that has an image other than
        /// ImageInstance.Empty; keyboards with the empty image are left out.
        /// </summary>
        public override System.Collections.Generic.List<IxtaTix.ObjectModel.Framework.EntityBase> GetExportObjects(IxtaTix.ObjectModel.Programming.ApplicationInformation applicationInformation)
        {
            if (applicationInformation == null)
            {
                // A null argument gives null, not an empty list, so callers have to check for it.
                return null;
            }

            List<EntityBase> entities = base.GetExportObjects(applicationInformation);
            foreach (var keyboard in (applicationInformation.ApplicationDataEntity as KeyboardData).Keyboards)
            {
                if (keyboard.ImageInstance != ImageInstance.Empty)
                {
                    entities.Add(keyboard);
                }
            }

            return entities;
        }

        /// <summary>
        /// Gathers the associated images based on the usage of the application.
        /// </summary>
        /// <param name="config">The configuration root containing the schema.</param>
        /// <param name="images">The images list to gather into.</param>
        public override void GatherImages(ConfigurationRoot config, ImagesList images)
        {
            // Unlike the font and string passes, this one walks the config it is passed rather
            // than the current configuration.
            if (config == null || images == null)
            {
                return;
            }

            // Gather from the base class first.
            base.GatherImages(config, images);

            foreach (ApplicationInformation ai in config.ProgrammingConfiguration.Applications)
            {
                // Each application named Keyboard is handled, so more than one matching entry
                // would have all of its keyboards gathered.
                if (ai.ApplicationName == ApplicationTypes.Keyboard.ToString())
                {
                    foreach (IxtaTix.ObjectModel.GaugeInformation.Keyboard keyboard in (ai.ApplicationDataEntity as KeyboardData).Keyboards)
                    {
                        // The up and down images are both added for each keyboard.
                        images.Add(keyboard.ImageInstance);
                        images.Add(keyboard.DownImageInstance);
                    }
                }
            }
        }
    }
}
