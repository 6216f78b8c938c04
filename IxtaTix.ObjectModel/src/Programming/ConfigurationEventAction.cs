/*
 * Represents one ordered action that belongs to a parent item. It stores the application, action
 * and data identifiers as strings, plus an optional pointer to an application data entity, and
 * builds a description from them on demand. On import, ExternalKey holds a readable
 * "Application->Action(Data)" key. ReprocessImport resolves that key against the current
 * configuration's applications into GUID strings and a data key, then clears it. SetOrderValues
 * renumbers a list, CompareTo sorts by that Order, and OnValidate adds warnings on the parent for
 * a disabled target, missing data or a blank description.
 */
using IxtaTix.ObjectModel.Framework;
using System;
using System.Collections;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.Programming
{
    public class ConfigurationEventAction : EntityBase, IComparable, IHasName, ISystemAction
    {
        public static readonly EntityClass ConfigurationEventActionClass = new("ConfigurationEventAction");
        public ApplicationDataBase ActionDataEntity
        {
            get
            {
                return GetValue<ApplicationDataBase>(ActionDataEntityProperty);
            }
            set
            {
                SetValue(ActionDataEntityProperty, value);
            }
        }

        /// <summary>
        /// The name comes from the parent, for example "Event Action on Start" when the parent is
        /// named "Start", or "Bad Item" when there is no parent; the setter discards any value.
        /// </summary>
        public string Name
        {
            get
            {
                string str = "Bad Item";
                if (Parent != null)
                    return "Event Action on " + (Parent as IHasName).Name;
                else
                    return str;
            }
            set
            {
            }
        }

        public static readonly EntityPointerProperty ActionApplicationProperty = new(101, "ActionApplication")
        {
            ThrowsOnCacheMiss = false
        };

        public string ActionData
        {
            get
            {
                return GetValue<string>(ActionDataProperty);
            }
            set
            {
                SetValue(ActionDataProperty, value);
            }
        }

        public static readonly EntityPointerProperty ActionNameProperty = new(102, "ActionName")
        {
            ThrowsOnCacheMiss = false
        };
        public static readonly EntityPointerProperty ActionDataProperty = new(103, "ActionData")
        {
            ThrowsOnCacheMiss = false
        };
        public static readonly EntityProperty OrderProperty = new(104, "Order", SerializerFormats.ConfigToolFormat);
        public static readonly EntityPointerProperty ActionDataEntityProperty = new(105, "ActionDataEntity")
        {
            ThrowsOnCacheMiss = false
        };

        public int Order
        {
            get
            {
                return GetValue<int>(OrderProperty);
            }
            set
            {
                SetValue(OrderProperty, value);
            }
        }

        public string ActionApplication
        {
            get
            {
                return GetValue<string>(ActionApplicationProperty);
            }
            set
            {
                SetValue(ActionApplicationProperty, value);
            }
        }

        public string ActionName
        {
            get
            {
                return GetValue<string>(ActionNameProperty);
            }
            set
            {
                SetValue(ActionNameProperty, value);
            }
        }

        private CachedObject cachedDescription = new(null);
        /// <summary>
        /// Reuses the cached text while the cache reports itself valid; otherwise it builds the
        /// text from the application, action and data strings through
        /// StateAction.CreateActionDescription and caches that result.
        /// </summary>
        public string ActionDescription
        {
            get
            {
                if (cachedDescription.IsCacheValid())
                {
                    return cachedDescription.Target as string;
                }

                string desc = StateAction.CreateActionDescription(true, ActionApplication, ActionName, ActionData, this);
                cachedDescription = new CachedObject(desc);
                return desc;
            }
        }

        protected override void OnDelete()
        {
            // The pointer to the data entity is cleared before the base deletion runs.
            ActionDataEntity = null;
            base.OnDelete();
        }

        public override void ReprocessImport(Dictionary<string, string> renamedItems)
        {
            // A null rename map returns before the base reprocessing, leaving ExternalKey
            // untouched.
            if (renamedItems == null)
                return;

            base.ReprocessImport(renamedItems);
            if (string.IsNullOrEmpty(ExternalKey))
                return;

            //This is what a valid application key looks like "ApplicationName->ActionName(DataItem.Description)"

            string appName = ExternalKey.Substring(0, ExternalKey.IndexOf("->"));
            // For "App->Run(Item.Desc)", appName is "App", this yields "Run", and dataName below
            // is "Item.Desc"; a key without "->" makes the substring calls throw; a key without "("
            // is cleared unresolved.
            if (ExternalKey.IndexOf("(") < 0)
            {
                ExternalKey = string.Empty;
                return;
            }

            // Tracing "App->Run(Item.Desc)": the start is 3 + 2 = 5 and the "(" is at index 8, so
            // 8 - 5 = 3 characters are taken.
            string strActionName = ExternalKey.Substring(appName.Length + 2, ExternalKey.IndexOf("(") - (appName.Length + 2));
            string dataName = ExternalKey.Substring(ExternalKey.IndexOf("(")).TrimStart('(').TrimEnd(')');

            ApplicationInformation app = null;
            ApplicationAction appAct = null;

            // The first application with a matching name ends the search; within it, the last
            // action with a matching name wins because the inner loop does not stop.
            foreach (ApplicationInformation appInfo in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications)
            {
                //we match by name only incase they upgraded the GUID.    
                if (appInfo.ApplicationName == appName)
                {
                    app = appInfo;
                    foreach (var appAction in app.AppActions)
                    {
                        if (strActionName == appAction.ActionName)
                        {
                            appAct = appAction;
                        }
                    }
                    break;
                }
            }

            // The GUID strings are stored only when both the application and the action resolve;
            // otherwise the previous identifiers stay and only the key is cleared.
            if (app != null && appAct != null)
            {
                ActionApplication = app.GuidAsString;
                ActionName = appAct.GuidAsString;

                //rename any events that we know about.
                foreach (var shift in renamedItems)
                {
                    // Only the first rename whose old name occurs anywhere in the key is applied,
                    // and the data name is re-read from the changed key: with {"Item.Desc":
                    // "Item.Desc 2"} the data name becomes "Item.Desc 2".
                    if (ExternalKey.Contains(shift.Key))
                    {
                        ExternalKey = ExternalKey.Replace(shift.Key, shift.Value);
                        dataName = ExternalKey.Substring(ExternalKey.IndexOf("(")).TrimStart('(').TrimEnd(')');
                        break;
                    }
                }

                var dataCol = appAct.CreateActionDataList();
                // The data name is matched against the display values of the action's data list;
                // with no list or no match, ActionData keeps its current value.
                ConfigListItem item = dataCol?.FindByDisplayValue(dataName);

                if (item != null)
                {
                    ActionData = item.KeyValue.ToString();
                }
            }
            ExternalKey = string.Empty;
        }

        /// <summary>
        /// Numbers the actions 1, 2, 3 in list order and writes Order only where it differs, so
        /// orders 5, 2, 2 become 1, 2, 3 with the middle entry left unwritten. A null list does
        /// nothing, and every element must be a ConfigurationEventAction or the foreach cast
        /// throws.
        /// </summary>
        public static void SetOrderValues(IList list)
        {
            if (list == null)
            {
                return;
            }

            int ordinal = 0;
            foreach (ConfigurationEventAction action in list)
            {
                ordinal += 1;
                if (action.Order != ordinal)
                {
                    action.Order = ordinal;
                }
            }
        }

        /// <summary>
        /// Sorts ascending by Order, so Order 3 against 5 gives -2. Anything that is not a
        /// ConfigurationEventAction, including null, compares as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is ConfigurationEventAction action))
            {
                return 0;
            }
            return (Order - action.Order);
        }

        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);

            // The disabled event GUID is what an event mapping reads as when it points nowhere, so
            // data equal to it targets no real event.
            if (ActionData == ConfigurationEventBase.DISABLED_EVENT_GUID)
            {
                validationItems.Add(new ValidationError("An action on event \"" + Name +
                    "\" appears to call the event <Disabled>. Consider removing this action", "Compile Validation", ErrorLevel.Warning, Parent));
            }


            // A description containing the "(Data Not Found)" marker and an empty description each
            // add a warning attached to the parent.
            if (ActionDescription.Contains("(Data Not Found)"))
            {
                validationItems.Add(new ValidationError("An action on event \"" + Name +
                    "\" appears to be invalid as its data is not found.   Please review this action.", "Compile Validation", ErrorLevel.Warning, Parent));
            }

            if (string.IsNullOrEmpty(ActionDescription))
            {
                validationItems.Add(new ValidationError("An action on event \"" + Name +
                    "\" appears to be invalid as its data is blank.   Please review this action.", "Compile Validation", ErrorLevel.Warning, Parent));
            }
        }
    }
}
