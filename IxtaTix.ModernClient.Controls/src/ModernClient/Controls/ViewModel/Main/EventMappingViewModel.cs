using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ConfigurationService = IxtaTix.ObjectModel.ConfigurationService;
using IxtaTix.ObjectModel.Framework;
using LanbeTro.Core;
using IxtaTix.ObjectModel.Programming;
using System.Windows.Media.TextFormatting;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming.ActivityProgramming;

namespace IxtaTix.ModernClient.Controls.ViewModel.Main
{
    /// <summary>
    /// Base class used to generate UI models based on differrent types of actions, conditions and messages.  
    /// </summary>
    public class EventMappingViewModel<MappingModel, ParentT> : ViewModelBase<MappingModel, ParentT>
        where MappingModel : EventMappingEntityBase
        where ParentT : EntityBase
    {

        #region Member Variables

        private bool isEnabled = true;
        /// <summary>
        /// Resolved by assembly-qualified name. If the desktop client type can't be loaded, this is
        /// null and SelectItem ends in its catch.
        /// </summary>
        private readonly Type selectionForm = Type.GetType("IxtaTix.WindowsClient.Framework.EventSelectionDialog,IxtaTix.WindowsClient");
        #endregion

        #region UI Visual and Model Properties


        /// <summary>
        /// Gets the Visibility of the link panel in the UI
        /// </summary>
        public Visibility LinkPanelVisibility
        {
            get
            {
                // Owning the event shows the description label; otherwise the link panel shows.
                // The two are always opposite, and Hidden keeps the layout space.
                if (ModelObject.OwnsEvent)
                    return Visibility.Hidden;
                else
                    return Visibility.Visible;
            }
        }

        /// <summary>
        /// Gets or sets the Visibility of the Display Text label in the UI
        /// </summary>
        public Visibility DisplayTextVisibility
        {
            get
            {
                if (ModelObject.OwnsEvent)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
        }


        /// <summary>
        /// Boolean flag indicating the enabled status of the input fields being displayed in the UI
        /// </summary>
        public bool IsInputEnabled
        {
            get { return this.isEnabled; }
            set
            {
                this.isEnabled = value;
                OnPropertyChanged("IsInputEnabled");
                // EventBackgroundColor is derived from IsInputEnabled, so it is notified with it.
                OnPropertyChanged("EventBackgroundColor");
            }
        }

        /// <summary>
        /// Gets or sets the Display Text visibility and text value
        /// </summary>
        public string DisplayText
        {
            get
            {
                return ModelObject?.EventDescription;
            }
            set
            {
                ModelObject.EventDescription = value;
            }
        }

        /// <summary>
        /// gets whether the event mapped to this UI Action Model is enabled
        /// </summary>
        public bool EventEnabled
        {
            get
            {
                // Enabled unless the description equals the disabled-event sentinel. A null
                // description also counts as enabled.
                if (ModelObject != null && ModelObject.EventDescription != ConfigurationEventBase.DISABLED_EVENT_NAME)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Gets the background color based on the editability of the Variable field
        /// </summary>
        public Color EventBackgroundColor
        {
            get
            {
                if (this.IsInputEnabled)
                    return Colors.White;
                else
                    return Colors.WhiteSmoke;
            }
        }


        /// <summary>
        /// gets or sets whether or not the EventName is an Event Variable that is auto-generated
        /// </summary>
        public bool IsAutoCreated
        {
            get
            {
                return ModelObject.OwnsEvent;
            }
            set
            {
                ModelObject.OwnsEvent = value;
                OnPropertyChanged("IsAutoCreated");
                UpdateUIProperties();
            }
        }


        /// <summary>
        /// gets the name of the actual Event class instance
        /// </summary>
        public ConfigurationEventBase MappedEventInstance
        {
            get
            {
                // Looks up the configuration event keyed by the mapped event name on every read.
                // Null when nothing matches or the entry is not a ConfigurationEventBase.
                return ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.FindByKey(ModelObject?.MappedEvent) as ConfigurationEventBase;
            }
        }

        /// <summary>
        /// gets the name identifier text for the configuration event class
        /// </summary>
        public string NameIdentifier
        {
            get
            {
                // Repeats the same lookup on each read. With no match, the identifier is an empty
                // string.
                var config = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.FindByKey(ModelObject?.MappedEvent) as ConfigurationEventBase;
                if (config != null)
                    return config.NameIdentifier;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// gets the boolean information of whether the event is exposed as an API interface
        /// </summary>
        public bool IncludeInAPI
        {
            get
            {
                // With no matching event, this reads as false.
                var config = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.FindByKey(ModelObject?.MappedEvent) as ConfigurationEventBase;
                if (config != null)
                    return config.IncludeInAPI;
                else
                    return false;
            }
        }

        /// <summary>
        /// gets the boolean information of whether the event is exposed as an Debug event
        /// </summary>
        public bool IncludeInDebug
        {
            get
            {
                // With no matching event, this reads as false.
                var config = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.FindByKey(ModelObject?.MappedEvent) as ConfigurationEventBase;
                if (config != null)
                    return config.IncludeInDebug;
                else
                    return false;
            }
        }
        #endregion

        #region Constructors
        public EventMappingViewModel(MappingModel model, ParentT parent)
            : base(model, parent)
        {
        }
        #endregion

        #region ICommand Interface Methods

        /// <summary>
        /// Gets the command that is executed when an event selection is made
        /// </summary>
        public ICommand SelectItem
        {
            get
            {
                return new ViewModelDelegateCommand(() =>
                {
                    try
                    {
                        if (ModelObject != null)
                        {
                            SequentialActivity sequentialParent = ModelObject.GetParent<SequentialActivity>();
                            var method = selectionForm.GetMethod("SelectEvent", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
                            if (method != null)
                            {
                                // The result is cast to string and assigned as is, so a null from
                                // the dialog replaces the mapped event. A non-string result throws
                                // before the assignment and keeps the old mapping.
                                var value = (string) method.Invoke(null, new object[] {ConfigurationService.CurrentConfiguration, ModelObject.MappedEvent});
                                ModelObject.MappedEvent = value;
                            }
                        }

                        UpdateUIProperties();
                    }
                    catch
                    {
                        // eat this exception... probably just canceled portion of the selection dialog during startup
                    }
                });
            }
        }

        #endregion 

        /// <summary>
        /// Updates the UI to properly reflect the variable name and the visibility of the display name and source link controls
        /// </summary>
        private void UpdateUIProperties()
        {
            OnPropertyChanged("DisplayText");
            OnPropertyChanged("DisplayTextVisibility");
            OnPropertyChanged("LinkPanelVisibility");
            // These three come from the looked-up event, so a new mapping has to re-raise them
            // along with the visibility properties.
            OnPropertyChanged("NameIdentifier");
            OnPropertyChanged("IncludeInAPI");
            OnPropertyChanged("IncludeInDebug");
        }
    }
}
