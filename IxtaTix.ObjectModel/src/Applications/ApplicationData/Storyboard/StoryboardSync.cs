/*
 * Reconciles the Storyboard events in a StoryboardData collection with the event elements of an
 * events\custom.evt XML file beside the project file. The constructor loads or creates that
 * document and builds SyncItems at once, in two passes: first over the file's event elements, then
 * over the existing collection. Each item holds a proposed action and the actions allowed for it.
 * A caller may change an item's SyncActionAction before calling ExecuteSync, which applies the
 * items in list order to the collection or the XML tree and then rewrites the file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.IO;
using System.Xml;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData.Storyboard
{
    public class StoryboardSync
    {
        private string pathToProject;
        /// <summary>
        /// Both constructor branches assign this, so IsValid is true for any instance whose
        /// constructor returned. A malformed file makes XDocument.Load throw out of the constructor
        /// instead.
        /// </summary>
        private XDocument document;
        private StoryboardData sbEventData;
        private ValidationItemCollection validationItems;

        public bool IsValid
        {
            get { return this.document != null; }
        }
        public ValidationItemCollection ValidationItems
        {
            // Created on first read, so this property never returns null.
            get { return validationItems ?? (validationItems = new ValidationItemCollection()); }
            private set { validationItems = value; }
        }

        /// <summary>
        /// Filled only by PrepareForSync during construction. ExecuteSync reads it but adds
        /// nothing.
        /// </summary>
        public List<StoryboardSyncItem> SyncItems { get; } = new List<StoryboardSyncItem>();

        public StoryboardSync(string pathToProjectFile, StoryboardData eventData)
        {
            pathToProject = pathToProjectFile;
            sbEventData = eventData;
            // The path comes from the project file's directory, and ExecuteSync recomputes the
            // same path when it writes.
            var pathToFile = Path.Combine(Path.GetDirectoryName(pathToProjectFile), @"events\custom.evt");
            if (File.Exists(pathToFile))
            {
                this.document = XDocument.Load(pathToFile);
            }
            else
            {
                // With no file, an empty eventdefinitions root is used. The import pass then finds
                // no events, and every proposal comes from the pass over the existing collection.
                this.document = new XDocument(new XElement("eventdefinitions"));
                
            }

            PrepareForSync();
        }

        private void PrepareForSync()
        {
            if (!IsValid) return;


            // Names of file events that were matched or proposed for import. The second pass
            // treats any event not listed here as missing from the file. Events skipped for their
            // type, or that threw, are not recorded.
            var importedNames = new List<string>();

            // Descendants also reaches event elements nested below other elements, not only direct
            // children of the root.
            foreach (var eventElement in document.Descendants("event"))
            {
                try
                {
                    // A missing name or type attribute makes Value throw, and the catch below
                    // turns that into an ErrorImporting item. A missing format reads as an empty
                    // string.
                    var importName = eventElement.Attribute("name").Value;
                    var importType = eventElement.Attribute("type").Value;
                    var importFormat = eventElement.Attribute("format")?.Value ?? string.Empty;
                    // This is an exact text match. Only types written as 0x20 or 0x40 are synced;
                    // any other type is skipped without an item.
                    if (importType != "0x20" && importType != "0x40")
                        continue;

                    // Matching is by name only. When several existing events share a name, the
                    // first one is taken.
                    var existingEvent = sbEventData.StoryboardEvents.FirstOrDefault(x => x.Name == importName);


                    if (existingEvent != null)
                    {
                        // The existing type is rendered the way the file writes it, "0x" plus two
                        // uppercase hex digits, so EventType 64 compares as "0x40". When
                        // everything agrees no item is made, but the name is still recorded below.
                        if (importFormat != existingEvent.Format || importName != existingEvent.Name ||
                            importType != ("0x" + ((int)existingEvent.EventType).ToString("X2")))
                        {
                            // A mismatch proposes the event's own PreferredSyncAction and allows
                            // copying in either direction.
                            SyncItems.Add(new StoryboardSyncItem()
                                          {
                                              SyncActionAction = existingEvent.PreferredSyncAction,
                                              StoryboardEvent = eventElement,
                                              IxtaTixEvent = existingEvent,
                                              ValidSyncActions = StoryboardSyncActions.UpdateStoryboardEvent | StoryboardSyncActions.UpdateIxtaTixEvent
                                          });
                        }
                    }
                    else
                    {
                        // A name the collection doesn't know is proposed for import, with deleting
                        // the element from the file as the alternative.
                        SyncItems.Add(new StoryboardSyncItem()
                                      {
                                          SyncActionAction = StoryboardSyncActions.AddToIxtaTix,
                                          StoryboardEvent = eventElement,
                                          ValidSyncActions = StoryboardSyncActions.AddToIxtaTix | StoryboardSyncActions.DeleteFromStoryboard
                                      });
                    }
                    importedNames.Add(importName);
                }
                catch
                {
                    // ErrorImporting is the only allowed action here, and ExecuteSync does nothing
                    // for it.
                    SyncItems.Add(new StoryboardSyncItem()
                                  {
                                      SyncActionAction = StoryboardSyncActions.ErrorImporting,
                                      StoryboardEvent = eventElement,
                                      ValidSyncActions = StoryboardSyncActions.ErrorImporting
                                  });
                }
            }

            // Second pass over the collection: it flags duplicate names and invalid events, then
            // proposes actions for events absent from the file.
            for (var existingEventIndex = 0; existingEventIndex < sbEventData.StoryboardEvents.Count(); existingEventIndex++)
            {
                var existingEvent = sbEventData.StoryboardEvents[existingEventIndex];

                // The message depends only on the name, so every event sharing a name produces the
                // same text. The Any checks below rely on that to find the whole group.
                var errorDesc = "There is more than 1 Storyboard Event with the name \"" + existingEvent.Name +
                                "\".  Rename one of them to avoid conflicts.";

                for (var existingEvent2Index = existingEventIndex + 1;
                     existingEvent2Index < sbEventData.StoryboardEvents.Count();
                     existingEvent2Index++)
                {
                    // Example: three events named A at indexes 0, 1 and 2. Index 0 finds index 1
                    // and adds the advisory, tied to event 0. Index 1 finds index 2, but the
                    // message already exists. Index 2 has no later match, yet it is still caught
                    // by the message check below.
                    if (existingEvent.Name == sbEventData.StoryboardEvents[existingEvent2Index].Name)
                    {
                        if (ValidationItems.Any(item => item.Message == errorDesc))
                            break;
                        ValidationItems.Add(new ValidationError(errorDesc, "Storyboard", ErrorLevel.Advisory, existingEvent));
                        break;
                    }
                }
                // Validate appends this event's own problems to the shared ValidationItems, which
                // the next check searches by entity.
                existingEvent.Validate(ValidationItems, null);

                // Any validation item for this event, or belonging to a duplicate-name group,
                // turns the event into an Ignore item whose only other choice is deletion. Such an
                // event may already have an item from the import pass as well.
                if (ValidationItems.Any(item => item.Entity == existingEvent) ||
                    ValidationItems.Any(item => item.Message == errorDesc))
                {
                    SyncItems.Add(new StoryboardSyncItem()
                                  {
                                      SyncActionAction = StoryboardSyncActions.Ignore, 
                                      IxtaTixEvent = existingEvent,
                                      ValidSyncActions = StoryboardSyncActions.DeleteFromIxtaTix
                                  });
                    continue;
                }

                if (!importedNames.Contains(existingEvent.Name))
                {
                    // An event whose preferred action is UpdateIxtaTixEvent (as set when one
                    // is imported) is proposed for deletion once it is gone from the file, instead
                    // of being written back.
                    if (existingEvent.PreferredSyncAction == StoryboardSyncActions.UpdateIxtaTixEvent)
                    {
                        SyncItems.Add(new StoryboardSyncItem()
                                      {
                                          SyncActionAction = StoryboardSyncActions.DeleteFromIxtaTix,
                                          IxtaTixEvent = existingEvent,
                                          ValidSyncActions = StoryboardSyncActions.AddToStoryboard | StoryboardSyncActions.DeleteFromIxtaTix
                                      });
                        continue;
                    }
                    // An event that was never imported is proposed for writing into the file, with
                    // deletion from the collection as the alternative.
                    SyncItems.Add(new StoryboardSyncItem()
                                  {
                                      SyncActionAction = StoryboardSyncActions.AddToStoryboard,
                                      IxtaTixEvent = existingEvent,
                                      ValidSyncActions = StoryboardSyncActions.AddToStoryboard | StoryboardSyncActions.DeleteFromIxtaTix
                                  });
                }
            }


        }




        /// <summary>
        /// Applies each item's SyncActionAction in SyncItems order, so import-pass items run first.
        /// ValidSyncActions is not consulted here, so an action outside it is still applied.
        /// </summary>
        public void ExecuteSync()
        {
            if (!IsValid) return;

            // needToSave starts true and nothing sets it false, so the early return below is never
            // taken and the file is rewritten on every call that passes IsValid.
            var needToSave = true;
            foreach (var syncItem in SyncItems)
            {
                switch (syncItem.SyncActionAction)
                {
                    case StoryboardSyncActions.Ignore:
                        break;
                    case StoryboardSyncActions.AddToIxtaTix:
                        AddIxtaTixEvent(syncItem);
                        break;
                    case StoryboardSyncActions.AddToStoryboard:
                        var element = CreateStoryboardXML(syncItem);
                        // New elements are appended as direct children of the root.
                        this.document.Document.Root.Add(element);
                        needToSave = true;
                        break;
                    case StoryboardSyncActions.UpdateIxtaTixEvent:
                        UpdateIxtaTixEvent(syncItem);
                        break;
                    case StoryboardSyncActions.UpdateStoryboardEvent:
                        UpdateStoryboardEvent(syncItem);
                        needToSave = true;
                        break;
                    case StoryboardSyncActions.DeleteFromIxtaTix:
                        // This changes the event collection, not SyncItems, so the loop being
                        // iterated is not disturbed.
                        sbEventData.StoryboardEvents.Remove(syncItem.IxtaTixEvent);
                        break;
                    case StoryboardSyncActions.DeleteFromStoryboard:
                        // Detaches the element from its parent in the loaded tree before the save.
                        syncItem.StoryboardEvent.Remove();
                        needToSave = true;
                        break;
                    case StoryboardSyncActions.ErrorImporting:
                        break;
                    default:
                        break;
                }

            }

            if (!needToSave) return;

            var pathToFile = Path.Combine(Path.GetDirectoryName(pathToProject), @"events\custom.evt");
            // Creates the events folder when it is absent; an existing folder is left as it is.
            Directory.CreateDirectory(Path.GetDirectoryName(pathToFile));
            // With append set to false the file is overwritten. Encoding.UTF8 writes a byte order
            // mark first.
            using (var writer = new StreamWriter(pathToFile, false, Encoding.UTF8))
            {
                // The declaration is written by hand and the XmlWriter is told to omit its own, so
                // the file carries exactly this one, with standalone="no".
                writer.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"no\"?>");
                var settings = new XmlWriterSettings()
                               {
                                   OmitXmlDeclaration = true,
                                   Indent = true,
                               };
                using (var xmlWriter = XmlWriter.Create(writer, settings))
                {
                    document.Save(xmlWriter);
                }
            }


        }

        /// <summary>
        /// Copies type, format and description from the file element onto the existing event,
        /// leaving the name alone since matching was by name. Example: "0x40" drops its first two
        /// characters, and "40" parses as hex to 64, which becomes the EventType. Nothing changes
        /// if the parse fails. A missing format or description sets that value to null, and a
        /// missing type attribute makes Substring throw.
        /// </summary>
        private void UpdateIxtaTixEvent(StoryboardSyncItem syncItem)
        {
            var typeString = syncItem.StoryboardEvent.Attribute("type")?.Value;
            var formatString = syncItem.StoryboardEvent.Attribute("format")?.Value;
            var descriptionString = syncItem.StoryboardEvent.Element("description")?.Value;
            var number = 0;
            if (int.TryParse(typeString.Substring(2, typeString.Length - 2), NumberStyles.HexNumber,
                             CultureInfo.InvariantCulture, out number))
            {
                syncItem.IxtaTixEvent.EventType = (StoryboardEventType)number;
                syncItem.IxtaTixEvent.Format = formatString;
                syncItem.IxtaTixEvent.Description = descriptionString;
            }

        }
        /// <summary>
        /// Rebuilds the element from the existing event and swaps it in at the same position. The
        /// sync item still points at the old, now detached element.
        /// </summary>
        private void UpdateStoryboardEvent(StoryboardSyncItem syncItem)
        {
            var newElement = CreateStoryboardXML(syncItem);
            syncItem.StoryboardEvent.ReplaceWith(newElement);
        }

        /// <summary>
        /// Builds an event element with format only when it is non-empty, then name, then type as
        /// "0x" plus two uppercase hex digits. It adds an optional description child and one field
        /// child per field, named by its StoryboardName. Example: Name "Start", EventType 32, no
        /// format and no fields gives &lt;event name="Start" type="0x20" /&gt;.
        /// </summary>
        private XElement CreateStoryboardXML(StoryboardSyncItem syncItem)
        {
            var newElement = new XElement("event");
            if (!string.IsNullOrEmpty(syncItem.IxtaTixEvent.Format))
                newElement.Add(new XAttribute("format", syncItem.IxtaTixEvent.Format));
            newElement.Add(new XAttribute("name", syncItem.IxtaTixEvent.Name));
            newElement.Add(new XAttribute("type", "0x" + ((int)syncItem.IxtaTixEvent.EventType).ToString("X2")));

            if (!string.IsNullOrEmpty(syncItem.IxtaTixEvent.Description))
                newElement.Add(new XElement("description", syncItem.IxtaTixEvent.Description));
            if (syncItem.IxtaTixEvent.Fields.Count > 0)
            {
                foreach (var field in syncItem.IxtaTixEvent.Fields)
                {
                    var fieldElement = new XElement("field");
                    fieldElement.Add(new XAttribute("name", field.StoryboardName));
                    newElement.Add(fieldElement);
                }
            }
            return newElement;
        }

        /// <summary>
        /// Creates a collection event from a file element, using the same hex parse as
        /// UpdateIxtaTixEvent. If the type doesn't parse, nothing is added. Unlike the import pass,
        /// a missing format becomes null rather than an empty string.
        /// </summary>
        private void AddIxtaTixEvent(StoryboardSyncItem syncItem)
        {
            var nameString = syncItem.StoryboardEvent.Attribute("name")?.Value;
            var typeString = syncItem.StoryboardEvent.Attribute("type")?.Value;
            var formatString = syncItem.StoryboardEvent.Attribute("format")?.Value;
            var descriptionString = syncItem.StoryboardEvent.Element("description")?.Value;
            var number = 0;
            if (int.TryParse(typeString.Substring(2, typeString.Length - 2), NumberStyles.HexNumber,
                             CultureInfo.InvariantCulture, out number))
            {
                // Setting PreferredSyncAction to UpdateIxtaTixEvent makes a later mismatch default
                // to taking the file's values. It also drives the deletion rule in the second
                // pass.
                var sbEvent = new StoryboardEvent()
                              {
                                  Description = descriptionString,
                                  Name = nameString,
                                  EventType = (StoryboardEventType)number,
                                  Format = formatString,
                                  PreferredSyncAction = StoryboardSyncActions.UpdateIxtaTixEvent,
                              };
                this.sbEventData.StoryboardEvents.Add(sbEvent);
            }
        }

    }

    /// <summary>
    /// One proposed reconciliation step. StoryboardEvent is null for items from the collection
    /// pass, and IxtaTixEvent is null for import and error items. ValidSyncActions combines flags
    /// with |, while SyncActionAction is the value ExecuteSync switches on; a combined value there
    /// matches no case and is skipped.
    /// </summary>
    public class StoryboardSyncItem
    {
        public XElement StoryboardEvent { get; set; }

        public StoryboardEvent IxtaTixEvent { get; set; }
        public StoryboardSyncActions SyncActionAction;
        public StoryboardSyncActions ValidSyncActions;
    }
}
