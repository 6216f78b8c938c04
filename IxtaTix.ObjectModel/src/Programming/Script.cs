using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System;

using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Properties;
using System.IO;
using System.Threading;

namespace IxtaTix.ObjectModel.Programming
{
    public class Script: EntityBase, IProgrammingItem
    {
        #region Static Definition

        public readonly static EntityClass ScriptClass = new EntityClass("Script")
        {
            LegacyName = "Script",
        };

        public readonly static EntityProperty NameProperty = new EntityProperty(101, "Name");
        public readonly static EntityProperty ScriptTextProperty = new EntityProperty(102, "ScriptText");
        public readonly static EntityProperty GroupNameProperty = new EntityProperty(103, "GroupName");
        public readonly static EntityProperty CopyTextProperty = new EntityProperty(104, "CopyText");

        static Dictionary<string, string> objectLookup = new Dictionary<string, string>();
        static Dictionary<string, string> eventFunctionLookup = new Dictionary<string, string>();

        /// <summary>
        /// Script start tag string
        /// </summary>
        public const string ScriptStartTag = "//-----ScriptName=";
        static string pattern = "(?![a-zA-Z0-9_]).";
        static Regex regEx = new Regex(pattern, RegexOptions.Compiled);

        static Regex regExMultiLineComments = new Regex(@"/\*.*?\*/", RegexOptions.Compiled | RegexOptions.Singleline);
        static Regex regExSingleLineComments = new Regex(@"(?<!\*)//.*$", RegexOptions.Multiline | RegexOptions.Compiled);
        static Regex objectSearcher;
        static Regex eventSearcher =
            new Regex(@"(?<=\bvoid\s+\$).*(?=\$)");
        public const string TerminatorPattern = @"[;\s\" + "\r\\n]";

        public static Regex EventSearcher
        {
            get
            {
                return eventSearcher;
            }
            set
            {
                eventSearcher = value;
            }
        }

        #endregion
        #region Instance
        public Script()
        { }

        public override void OnRootModelLoaded()
        {
            base.OnRootModelLoaded();
            // A load reuses lookups that are already built rather than clearing them for every
            // script.
            UpdateReferencedItems(false);
        }


        public void UpdateReferencedItems(bool fullRebuild = true)
        {
            // References from the previous scan are removed first. Otherwise a rescan would leave
            // stale links and add duplicates.
            foreach (var item in referencedItems)
            {
                item.RemoveReferenceItem(this, ScriptTextProperty);
            }
            // Clear the reference item list of prevously startup references
            referencedItems.Clear();

            // Clear the lookup tables if this is a full rebuild
            // fullRbuild is used to save processing time, when it is know,
            // there is no chnages to the objects referenced by the script
            if (fullRebuild)
            {
                objectLookup.Clear();
                eventFunctionLookup.Clear();
            }

            BuildLookups();
            // This needs BuildLookups to have set objectSearcher. OnRootModelUnloaded nulls it,
            // and BuildLookups only rebuilds it when objectLookup is empty.
            var matches = objectSearcher.Matches(this.ScriptTextWithoutComments);
            string sourceMessage = "Reference found on: Script - " + this.Name;
            foreach (var item in matches)
            {
                string guidString;
                WeakEntityReference weakEntityRefrence;
                if (objectLookup.TryGetValue(item.ToString(), out guidString))
                {
                    if (entityCache.TryGetValue(guidString, out weakEntityRefrence))
                    {
                        weakEntityRefrence.GetEntity().AddReferenceItem(this, ScriptTextProperty, sourceMessage);
                        referencedItems.Add(weakEntityRefrence.GetEntity());
                        // A referenced enumeration value also marks its parent as referenced, so
                        // the parent shows up as used by this script.
                        if (weakEntityRefrence.GetEntity() is VariableEnumeration)
                        {
                            guidString = weakEntityRefrence.GetEntity().Parent.GuidAsString;
                            if (entityCache.TryGetValue(guidString, out weakEntityRefrence))
                            {
                                weakEntityRefrence.GetEntity().AddReferenceItem(this, ScriptTextProperty, sourceMessage);
                                referencedItems.Add(weakEntityRefrence.GetEntity());
                            }
                        }
                    }
                }
            }

            // Events are found in the raw text, so event markers inside comments also count as
            // references.
            List<string> events = FindEventNames(this.ScriptText);
            foreach (var itemName in events)
            {
                string eventGuidString;
                if (eventFunctionLookup.TryGetValue(itemName.ToString() , out eventGuidString))
                {
                    WeakEntityReference weakEntityRefrence;
                    if (entityCache.TryGetValue(eventGuidString, out weakEntityRefrence))
                    {
                        weakEntityRefrence.GetEntity().AddReferenceItem(this, ScriptTextProperty, sourceMessage);
                        referencedItems.Add(weakEntityRefrence.GetEntity());
                    }
                }
            }

        }

        /// <summary>
        /// The lookups are static and shared by all scripts, and are only rebuilt when empty. After
        /// the first script builds them, later scripts reuse them unless a full rebuild cleared
        /// them.
        /// </summary>
        void BuildLookups()
        {
            //Build the Search Pattern for approved statnames. This allows us to remove
            //stat calls from our script that are not permitted as a result of the custom configuration
            if (objectLookup.Count == 0)
            {
                StringBuilder objectPatternBuilder = new StringBuilder("(");
                //The appended | is used to seperate sets.  So we can match custom appIds
                //that have differnet stats. This also allows variables to be processed in a seperate "set"
                bool firstLoop = true;
                foreach (HardwareApplication app in ConfigurationService.CurrentConfiguration.HardwareDefinition.Applications)
                {
                    foreach (var item in (app.ProgrammingObjects))
                    {
                        var actions = app.GetActionList(item.Key);
                        if (actions != null)
                        {
                            if (actions.Count > 0)
                            {
                                if (firstLoop)
                                {
                                    objectPatternBuilder.Append(item.Key);
                                    firstLoop = false;
                                }
                                else
                                    objectPatternBuilder.Append("|").Append(item.Key);

                                foreach (var action in actions)
                                {
                                    string key = item.Key + "." + action.IdentifierValue;
                                    if (!objectLookup.ContainsKey(key))
                                        objectLookup.Add(key, action.KeyValue.ToString());
                                }
                            }
                        }
                    }
                }

                // The pattern becomes "(KeyA|KeyB)\.\w*", for example "Engine.Speed". If no
                // application has actions, it degrades to "()\.\w*", which matches any ".word".
                objectPatternBuilder.Append(@")\.[\w]*");
                objectSearcher = new Regex(objectPatternBuilder.ToString(), RegexOptions.Compiled);
            }

            if (eventFunctionLookup.Count == 0)
            {
                // The result is discarded. This call has no effect on the lookup.
                FindEventNames(this.ScriptText);
                foreach (var item in EntityBase.entityCache.Where(x => x.Value.GetEntity() is ConfigurationEventBase))
                {
                    var name = (item.Value.GetEntity() as ConfigurationEventBase).Name;
                    // Events with the same name keep the first one found in the cache, so a
                    // reference resolves to only one of them.
                    if (!eventFunctionLookup.ContainsKey(name))
                    {
                        eventFunctionLookup.Add(name, item.Key);
                    }
                }
            }
        }

        public override void OnRootModelUnloaded()
        {
            base.OnRootModelUnloaded();
            // The object pattern, its lookup and the event lookup are reset.
            objectLookup.Clear();
            eventFunctionLookup.Clear();
            objectSearcher = null;
        }
        public System.Drawing.Image Image
        {
            get
            {
                return Resources.Script;
            }
        }

        protected override void OnDelete()
        {

            base.OnDelete();
        }

        public static List<string> FindEventNames(string search)
        {
            List<string> results = new List<string>();
            MatchCollection matches = EventSearcher.Matches(search);
            for (int i = 0; i < matches.Count; i++)
            {
                results.Add(matches[i].ToString());
            }
           return results;
        }

        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            Arg.ValidateNotNull("package", package);
            Arg.ValidateNotNull("validationitems", validationitems);

            base.PrepareForExport(package, validationitems);

            var eventNames = FindEventNames(this.ScriptTextWithoutComments);

            foreach (var item in eventNames)
            {
                // This only reports events that are not already in the package. Those are matched
                // by name on import.
                var foundEvent = package.PrimaryItems.Where(x => x is ConfigurationEventBase && ((ConfigurationEventBase)x).NameIdentifier == item).FirstOrDefault();
                if (foundEvent == null)
                {  //find the event
                    var configurationEvent = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Where(x => x.NameIdentifier == item).FirstOrDefault();
                    if (configurationEvent != null)
                        validationitems.Add(new ValidationError("A script requires the event " + item + ". It will be exported and matched by name on import", "Export", ErrorLevel.Message, configurationEvent));
                }
            }

            // The text is copied into an entity property so it travels with the export. On import
            // it is written back into the file store.
            this.CopyText = this.ScriptText;
        }

        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            if (exportItem == null)
                return;

            base.ImportItem(package, exportItem, reprocessItems, nameShifts);

            // For a duplicate name, the script keeps the state the base import gave it and is not
            // added to the list.
            if (exportItem.IsDuplicateName)
                return;

            // The name must be made unique before ScriptText is set, since the text is stored
            // under the path built from the name.
            this.Name = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Scripts.CreateUniqueName(this.Name);
            this.ScriptText = this.CopyText;
            ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Scripts.Add(this);
        }

        public void ReplaceIdentifier(string oldIdentifier, string newIdentifier)
        {
            Arg.ValidateNotNull("newIdentifier", newIdentifier);
            Arg.ValidateNotNull("oldIdentifier", oldIdentifier);

            //Make sure you find a full match so its not part of a larger word. \s captures endofline or whitespace.
            var matches = System.Text.RegularExpressions.Regex.Matches(this.ScriptText, oldIdentifier + TerminatorPattern);
            int indexOffset = 0;

            foreach (System.Text.RegularExpressions.Match match in matches)
            {
                // Callers pass the identifier with its prefix (e.g. "StringIDs.Name"), so each match
                // starts at the old identifier and the new one is spliced over it. The
                // offset tracks growth or shrinkage from earlier replacements. For example,
                // replacing "Ab" with "Abcd" shifts every later match index by 2.
                this.ScriptText = ScriptText.Substring(0, match.Index + indexOffset) + newIdentifier + ScriptText.Substring(match.Index + indexOffset + oldIdentifier.Length);
                indexOffset += newIdentifier.Length - oldIdentifier.Length;
            }
        }
        #region static methods

        public static string CreateIdentifier(string Name)
        {
            if (string.IsNullOrEmpty(Name))
                return Name;

            // Every character that is not a letter, digit or underscore becomes "_". So "-", "+"
            // and "=" are already gone before the word replacements below, which can never match.
            string result = regEx.Replace(Name, "_");
            // A leading underscore is added so the result is never an identifier that starts with
            // a digit. For example, "1st" becomes "_1st".
            if (result.Length > 0 && char.IsDigit(result[0]))
                result = "_" + result;

            return result.Replace("-", "Minus").Replace("+", "Plus").Replace("=", "Equals");
        }

        public string GroupName
        {
            get
            {
                return GetValue<string>(GroupNameProperty);
            }
            set
            {
                // FileName depends on GroupName, so the stored file is removed under its old path,
                // the group is changed, and then it is re-added under the new path.
                var binData = BinaryFileManager.Current.GetBinaryFile(FileName);
                if (binData != null)
                {
                    BinaryFileManager.Current.DeleteBinaryFile(binData);
                    SetValue(GroupNameProperty, value);
                    binData.Path = FileName;
                    BinaryFileManager.Current.AddBinaryFile(binData);
                }
                else
                {
                    SetValue(GroupNameProperty, value);
                }
            }
        }

        /// <summary>
        /// Type Description for items in the treeview
        /// </summary>
        public string TypeDescription => "Script";


        public string ScriptText
        {
            get
            {
                // The shared file manager is the lock, so text reads and writes do not interleave
                // with other users of that manager.
                lock (BinaryFileManager.Current)
                {
                    var binData = BinaryFileManager.Current.GetBinaryFile(this.FileName);
                    if (binData != null)
                        return System.Text.Encoding.UTF8.GetString(binData.Data);
                    else
                        return string.Empty;
                }
            }

            set
            {
                lock (BinaryFileManager.Current)
                {
                    var binData = BinaryFileManager.Current.GetBinaryFile(this.FileName);
                    if (binData != null)
                    {
                        binData.Data = System.Text.Encoding.UTF8.GetBytes(value);
                        SetValue(ScriptTextProperty, value);
                        return;
                    }

                    // Provide default name and root group as assigning a root group is common to enumerate script tree with a name filed user just assigned the name.
                    // However, the GroupName assignment above will not save the script file when it was not in the BinaryFileManager list. This is when the assignment of Name property is also needed.
                    if (string.IsNullOrEmpty(this.FileName))
                    {
                        this.Name = "New Script";
                        this.GroupName = "Ungrouped Scripts";
                    }

                    // The Name assignment above may already have registered the file
                    binData = BinaryFileManager.Current.GetBinaryFile(this.FileName);
                    bool isNewFile = binData == null;
                    if (isNewFile)
                        binData = new Framework.BinaryData();

                    binData.Path = this.FileName;
                    binData.Data = System.Text.Encoding.UTF8.GetBytes(value);
                    SetValue(ScriptTextProperty, value);
                    if (isNewFile)
                        BinaryFileManager.Current.AddBinaryFile(binData);
                }
            }
        }

        /// <summary>
        /// Script text with all comments removed.
        /// 
        /// regExMultiLineComments searches whole words enclosed by /* and */. With RegexOptions.Singleline option 
        /// means multiple lines
        /// regExSingleLineComments searches whole lines starting with // and not preceding them with * (block comment other way around).
        /// </summary>
        public string ScriptTextWithoutComments
        {
            get
            {
                string scriptTextWithoutComments = regExSingleLineComments.Replace(ScriptText, "");
                scriptTextWithoutComments = regExMultiLineComments.Replace(scriptTextWithoutComments, "");
                return scriptTextWithoutComments;
            }
        }

        public string Name
        {
            get
            {
                return GetValue<string>(NameProperty);
            }
            set
            {
                // Rename script in BinaryFileManager if it is there already
                var binData = BinaryFileManager.Current.GetBinaryFile(this.FileName);
                if (binData != null)
                {
                    BinaryFileManager.Current.DeleteBinaryFile(binData);
                }
                else
                {
                    binData = new Framework.BinaryData();
                }

                SetValue(NameProperty, value);

                binData.Path = FileName;
                BinaryFileManager.Current.AddBinaryFile(binData);
            }
        }

        public string FileName
        {
            get
            {
                if (this.GroupName != null)
                    return this.GroupName + "/" + this.Name;
                else
                    return this.Name;
            }
        }

        public string CopyText
        {
            get
            {
                return GetValue<string>(CopyTextProperty);
            }
            set
            {
                SetValue(CopyTextProperty, value);
            }
        }

        List<EntityBase> referencedItems = new List<EntityBase>();

        public object Tag { get; set; }

        public override void FindAllEntities(List<EntityBase> searchList, string searchPattern)
        {
            if (searchList == null)
                return;
            if (searchPattern == null)
                return;
            base.FindAllEntities(searchList, searchPattern);
            if (this.ScriptText.ToUpperInvariant().Contains(searchPattern.ToUpperInvariant()))
                if (!searchList.Contains(this))
                    searchList.Add(this);
        }


        /// <summary>
        /// Generates an .as file for the script package from a configuration's scripts
        /// </summary>
        /// <param name="configuration"></param>
        /// <returns></returns>
        public static byte[] GenerateScriptFile(ConfigurationRoot configuration, bool includeComments)
        {
            if (configuration == null)
                throw new ArgumentNullException("configuration");

            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            //Build References to Static Custom Variables
            StringBuilder scriptBuilder = new StringBuilder();
            StringBuilder customVariableBuilder = new StringBuilder();
            //Build Custom Scripts
            string customScript;
            if (configuration.ProgrammingConfiguration.Scripts.Count > 0)
            {
                foreach (var item in configuration.ProgrammingConfiguration.Scripts)
                {
                    //Find all Events in Script
                    StringBuilder regexEventReplacement = new StringBuilder(includeComments ? item.ScriptText : item.ScriptTextWithoutComments + "\r\n");
                    foreach (var eventName in Script.FindEventNames(item.ScriptText))
                    {
                        // The "$Name$" event marker becomes a valid identifier. The event name in
                        // the script text must match the name the lookup uses exactly.
                        regexEventReplacement.Replace("$" + eventName + "$", CreateIdentifier(eventName));
                    }
                    scriptBuilder.AppendLine(ScriptStartTag + item.Name);
                    scriptBuilder.AppendLine(regexEventReplacement.ToString());
                    scriptBuilder.AppendLine(string.Empty);
                }
            }

            customScript = scriptBuilder.ToString();
            //Loop through Apps. Once per App we build a single Statis Variable Instance with multiple els (fp1,bypass,and)
            //This has to be done Per App because they might have distinct Stats, events or functions.
            foreach (HardwareApplication app in ConfigurationService.CurrentConfiguration.HardwareDefinition.Applications)
            {
                foreach (var item in app.ProgrammingObjects.Where(x => !x.Value.HideFromScriptGeneration))
                {
                    StringBuilder elementBuilder = new StringBuilder();
                    var actions = app.GetActionList(item.Key);
                    //Class is named _appId, and is a singleton instantiated at the end of the customVariableBuilder
                    customVariableBuilder.AppendFormat("\r\n\r\n_{0} {0};\r\nclass _{0}\r\n{{", item.Key);
                    // item.Key is placed in the pattern unescaped. A "." or other metacharacter in
                    // a key would widen the match.
                    var matches = Regex.Matches(customScript, @"(?<=" + item.Key + @"\.)\w+");
                    List<string> appActions = new List<string>();
                    //Build Elements for the Custom Variable Clas
                    foreach (Match actionMatch in matches)
                    {
                        // Each action becomes a class member only once, even if the script uses it
                        // many times. Actions that the scripts never reference are left out of the
                        // generated class.
                        if (!appActions.Contains(actionMatch.ToString()))
                        {
                            appActions.Add(actionMatch.ToString());

                            var action = actions?.FindByIdentifierValue(actionMatch.ToString());
                            if (action != null)
                            {
                                customVariableBuilder.AppendLine("  uint " + action.IdentifierValue + ";");
                                elementBuilder.AppendFormat("\t{0} = {1};\r\n", action.IdentifierValue, (int)action.EmbeddedKeyValue);
                            }
                        }
                    }

                    customVariableBuilder.AppendFormat("\r\n\r\n   _{0} () \r\n   {{\r\n{1}\r\n   }}\r\n}}", item.Key, elementBuilder);
                }
            }

            stopwatch.Stop();
            Console.WriteLine("Script Generation in " + stopwatch.Elapsed.ToString());

            // Return results
            return new System.Text.UTF8Encoding().GetBytes(customScript + customVariableBuilder.ToString());
        }

        public static ValidationItemCollection ParseErrors(string error, byte[] originalScript)
        {
            ValidationItemCollection items = new ValidationItemCollection();

            string originalScriptString = new System.Text.UTF8Encoding().GetString(originalScript);

            if (string.IsNullOrEmpty(error) || string.IsNullOrEmpty(originalScriptString))
                return items;

            var allErrors = error.ToString().Split('\n');
            try
            {
                foreach (var item in allErrors)
                {
                    if (item.Contains("ERR") || item.Contains("WARN"))
                    {
                        ErrorLevel level = item.Contains("ERR") ? ErrorLevel.Error : ErrorLevel.Warning;
                        // This assumes a fixed prefix of 9 characters before the line number, then
                        // "line, column)". For example, "script1 (12, 5) : ERR : ..." gives line
                        // 12 and column "5". Any line in another shape throws here, and the catch
                        // below turns the whole output into a single error.
                        int line = int.Parse(item.Substring(9, item.IndexOf(",") - 9));
                        string column = item.Substring(item.IndexOf(",") + 2, item.IndexOf(")") - item.IndexOf(",") - 2);
                        int startingLine;
                        // GetScriptAtLine can return null when the reported line comes before any
                        // start tag. The script.Name calls below would then throw, and the catch
                        // reports the raw output instead.
                        Script script = GetScriptAtLine(line, originalScriptString, out startingLine);
                        // This checks the whole error text, not the current line. Once one line
                        // mentions a signature and EventID(, every ERR or WARN line in that output
                        // gets the EventID message.
                        if (error.ToUpperInvariant().Contains("SIGNATURE") && error.ToUpperInvariant().Contains("EVENTID("))
                        {
                            items.Add(new ValidationError(@"ERR : 'EventID()' is a precompile replacement.   You must pass a string literal to this function.",
                              @"Script """ + script.Name + @""" - Line " + (line - startingLine).ToString() + ", Column " + column, level,
                              script));
                        }
                        else
                            items.Add(new ValidationError(item.Substring(item.IndexOf(":") + 2).TrimEnd('\r'),
                               @"Script """ + script.Name + @""" - Line " + (line - startingLine).ToString() + ", Column " + column, level,
                               script));
                    }
                }
            }
            catch
            {
                items.Add(new ValidationError(error, "Script Compile Error", ErrorLevel.Error));
            }
            return items;
        }

        /// <summary>
        /// This walks the generated file line by line. The last start tag seen at or before
        /// lineNumber picks the script. Names are matched after trimming '\r', because the file
        /// uses CRLF and was split on '\n' only. Two scripts with the same name resolve to the last
        /// one in the list.
        /// </summary>
        static Script GetScriptAtLine(int lineNumber, string scriptText, out int startLineOfScript)
        {
            var scriptLines = scriptText.Split('\n');
            int count = 0;

            startLineOfScript = lineNumber;
            Script scriptFound = null;

            foreach (var item in scriptLines)
            {
                count++;

                if (item.Contains(ScriptStartTag))
                {   //Find the new script string, remove tag
                    string scriptName = item.Substring(item.IndexOf(ScriptStartTag) + ScriptStartTag.Length);

                    //Find the Script on Script List
                    foreach (var script in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Scripts)
                    {
                        if (script.Name == scriptName.TrimEnd('\r'))
                        {
                            scriptFound = script;
                            startLineOfScript = count;
                        }
                    }
                }

                if (count >= lineNumber)
                    return scriptFound;
            }
            // This is reached only when lineNumber is past the end of the text. It returns an
            // empty placeholder script rather than null.
            return new Script();
        }


        public static string PreCompile(byte[] scriptText, CancellationTokenSource cancellationTokenSource)
        {
            string scriptString = new System.Text.UTF8Encoding().GetString(scriptText);

            if (string.IsNullOrEmpty(scriptString))
                return string.Empty;

            StringBuilder builder = new StringBuilder();
            // Process each line in the file
            var scriptLines = scriptString.Split('\n');
            int count = 0;
            bool openComment = false;

            foreach (var item in scriptLines)
            {
                if (cancellationTokenSource?.IsCancellationRequested == true)
                    throw new OperationCanceledException(cancellationTokenSource.Token);

                count++;
                string scriptLine = item;

                // First, replace the inline comments, meaning comments start with /* and ends with */
                // These are easy to replace so we simply skip processing the line as if
                // its already done, but needs more searching/manipulation
                scriptLine = Regex.Replace(scriptLine, @"/\*([^*]|[\r\n]|(\*+([^*/]|[\r\n])))*\*+/", "");

                // A "//" inside a string literal also cuts the rest of the line.
                int commentPosition1 = scriptLine.ToUpperInvariant().IndexOf("//".ToUpperInvariant());
                if (commentPosition1 > -1)
                {
                    //Ignore All Following Script
                    scriptLine = scriptLine.Substring(0, commentPosition1);
                }

                int matchForward = scriptLine.ToUpperInvariant().IndexOf("/*".ToUpperInvariant());
                //Look for a forward comment
                if (matchForward > -1)
                {
                    //Ignore All Following Slash
                    scriptLine = scriptLine.Substring(0, matchForward);
                    openComment = true;
                }

                int matchBackward = scriptLine.ToUpperInvariant().IndexOf("*/".ToUpperInvariant());
                //If we already started a open comment ignore all input forward.
                //if we're ending a comment we can then accept it.
                if (openComment && matchBackward > -1)
                {
                    openComment = false;
                    //Ignore All Preceding Script
                    scriptLine = scriptLine.Substring(matchBackward);
                }

                //Search for obsolete smWrite calls with 4 parameters
                if (!openComment)
                {
                    string obsoleteExpr = @"(?i)smwrite?[\w\s]+\([\s\w\d.]+,[\s\w\d.]+,";
                    Regex rx = new Regex(obsoleteExpr);

                    MatchCollection matches = rx.Matches(scriptLine);

                    foreach (Match matchItem in matches)
                    {
                        // Each warning uses the same "script1 (line, column) : WARN :" shape that
                        // ParseErrors reads. The column is the match index within the line after
                        // comments are removed.
                        builder.AppendLine(string.Format(@"script1 ({0}, {1}) : WARN : The function smWrite no longer takes 4 parameters.  Please configure the variable to support timeout/invalid and use the new signature", count, matchItem.Index));
                    }
                }
            }

            return builder.ToString();
        }


        /// <summary>
        /// Compiles the Script to test for errors.  This recreates the script we would upload to
        /// Angel, but adds in our Static Classes for the Custom Variables (functions, events, stats)
        /// that are required to compile.  This is done in GenerateScriptFile
        /// 
        /// This requires a single text line that will return the result of the compile for parsing
        /// to occur.  The script is signatures only.
        /// </summary>
        /// <returns></returns>
        public static ValidationItemCollection Compile(CancellationTokenSource cancellationTokenSource = null)
        {
            ValidationItemCollection compileResults = new ValidationItemCollection();

            //scripts will be saved to a tmp file inside a compileLocation
            string compileLocation = System.IO.Path.Combine(ConfigurationPath.TempFolder, System.IO.Path.GetFileName(System.IO.Path.GetTempFileName())) + ".as";

            //We can fail to compile if the previous compile has not cleared.  This could happen if the compile is initiated
            //very shortly after a previous compile
            if (System.IO.File.Exists(compileLocation))
            {
                System.IO.File.Delete(compileLocation);
            }

            // Comments are kept here so the compiler's line numbers line up with what the user
            // sees.
            Byte[] data = GenerateScriptFile(ConfigurationService.CurrentConfiguration, true);

            using (System.IO.FileStream fileStream = new System.IO.FileStream(compileLocation, System.IO.FileMode.Create))
            {
                fileStream.Write(data, 0, data.Length);
            }

            System.Diagnostics.Process p = new System.Diagnostics.Process();
            string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
            p.StartInfo.FileName = System.IO.Path.Combine(path, "AngelScriptCompiler", "ASCompiler.exe");
            p.StartInfo.Arguments = "\"" + compileLocation + "\"";

            p.StartInfo.CreateNoWindow = true;
            // Standard output can only be redirected when shell execute is off.
            p.StartInfo.UseShellExecute = false;           // try false. Otherwise it cannot redirect the output
            p.StartInfo.RedirectStandardOutput = true;     // redirect the standard output

            p.Start();

            string CurrentOutput;
            //Parse Output
            while ((CurrentOutput = p.StandardOutput.ReadLine()) != null)
            {
                if (cancellationTokenSource?.IsCancellationRequested == true)
                    throw new OperationCanceledException(cancellationTokenSource.Token);

                // Each output line is parsed on its own and shown as soon as it is read, so
                // results appear while the compiler is still running.
                ValidationItemCollection currentResult = ParseErrors(CurrentOutput, data);
                if (CurrentOutput.Contains("Compile Successful"))
                {
                    currentResult.Add(new ValidationError(CurrentOutput, "Script Compile", ErrorLevel.Message));
                }
                ConfigurationService.CurrentClientService?.ShowValidationItems(currentResult, false);
                foreach (var item in currentResult)
                {
                    compileResults.Add(item);
                }
            }

            return compileResults;
        }

        #endregion

        #endregion
    }
}
