/*
 * Lists the events from the parent's ProtoConduit.EventInfoList as EventItem rows sorted by name
 * and shows them through a CollectionViewSource that filters by a case-insensitive substring of
 * the name. The list is loaded when the connection turns on, or when the view is made visible
 * while connected, and it is cleared on disconnect. FireEvent takes the view's current row and
 * queues work that sends a general-purpose event message with that row's key. It then sets the
 * row's Status on the main thread from the receipt.
 */
using System.Windows;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Data;
using IxtaTix.ObjectModel.Framework;
using LanbeTro.Core;
using IxtaTix.ObjectModel;
using IxtaTix.Core.ProtoConduit;
using System.Linq;
using System.Windows.Input;

namespace IxtaTix.ModernClient.Controls.ViewModel.RemoteDiagnostics
{
    public class EventViewerViewModel : ViewModelBase<ConfigurationRoot, RemoteDiagnosticsViewModel>
    {
        public EventViewerViewModel(RemoteDiagnosticsViewModel remoteDiagnosticsViewModel)
            :base(null, remoteDiagnosticsViewModel)
        {
            // The view source wraps eventList, which its field initializer creates before the
            // constructor body runs, so the filtered view follows every later Add and Clear.
            eventCollection = new CollectionViewSource()
            {
                Source = eventList
            };

            eventCollection.Filter += EventCollection_Filter;
        }

        /// <summary>
        /// Both sides are lowercased before the substring test, so filter "door" accepts "Door
        /// Open". An empty filter accepts every row, and anything that is not an EventItem is
        /// rejected.
        /// </summary>
        private void EventCollection_Filter(object sender, FilterEventArgs e)
        {
            var item = e.Item as EventItem;
            e.Accepted = false;

            if (item != null)
            {
                if (item.Name.ToLowerInvariant().Contains(eventNameFilter.ToLowerInvariant()) || eventNameFilter == string.Empty)
                {
                    e.Accepted = true;
                }
            }
        }

        private bool visible = false;

        public bool IsVisible
        {
            get { return visible; }
            // Setting true while connected reloads the list on each assignment, even if the view
            // is already visible; setting false keeps the current rows.
            set
            {
                visible = value;

                if (IsVisible && isConnected)
                {
                    GetEventsList();
                }
            }
        }

        private bool isConnected = false;

        public bool IsConnected
        {
            get 
            {
                return isConnected;
            }
            set
            {
                // Only a real change reloads or clears, so assigning the same value again does
                // nothing.
                if (isConnected != value)
                {
                    isConnected = value;
                    if (isConnected)
                    {
                        GetEventsList();
                    }
                    else
                    {
                        eventList.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Clearing first means repeated calls replace the rows instead of adding duplicates; each
        /// EventInfo is wrapped with this view model as its parent, in name order.
        /// </summary>
        private void GetEventsList()
        {
            eventList.Clear();

            foreach (EventInfo eventdef in from x in ParentViewModelObject.ProtoConduit.EventInfoList orderby x.Name select x)
            {
                EventItem item = new EventItem(eventdef, this);
                eventList.Add(item);
            }
        }

        private CollectionViewSource eventCollection;

        
        /// <summary>
        /// The view is created once in the constructor, so the setter ignores any value.
        /// </summary>
        public ICollectionView EventCollection
        {
            get { return eventCollection.View; }
            set { }
        }

        private string eventNameFilter = string.Empty;

        public string EventNameFilter
        {
            get { return eventNameFilter; }
            set
            {
                eventNameFilter = value;
                // Refresh runs EventCollection_Filter again over every row so the shown list
                // matches the new text.
                eventCollection.View.Refresh();
                this.OnPropertyChanged("EventNameFilter", true);
            }
        }

        private ObservableCollection<EventItem> eventList = new ObservableCollection<EventItem>();

        /// <summary>
        /// Each read builds a new command object.
        /// </summary>
        public ICommand FireEvent
        {
            get
            {
                return new ViewModelDelegateCommand(() =>
                {
                    // The command acts on the view's current item; with none, it returns without
                    // queuing anything.
                    var item = eventCollection.View.CurrentItem as EventItem;
                    if (item == null)
                    {
                        return;
                    }

                    ParentViewModelObject.WorkQueue.QueueWorker(
                        null,
                        (obj, args) => {

                            // A new handler is built per send and carries both the outgoing
                            // message and, after SendProtoMessage, the receipt.
                            var eventhanlder = new SendEventMessageHandler();
                            eventhanlder.SendMessage.MessageType = IxtaTix.Core.ProtoConduit.EventMessageTypes.GeneralPurpose;
                            eventhanlder.SendMessage.EventKey = item.ModelObject.Key;
                            
                            ParentViewModelObject.ProtoConduit.SendProtoMessage(eventhanlder);

                            // Status raises a property change for the bound UI, so it is set
                            // through the main-thread invoker. A missing receipt or any status
                            // other than Success shows "Failed".
                            ConfigurationService.CurrentRootInvoker.InvokeOnMainThread(() =>
                            {
                                if (eventhanlder.ReceiptMessage != null)
                                {
                                    if (eventhanlder.ReceiptMessage.Status == MessageStatus.Success)
                                    {
                                        item.Status = "Success";
                                        return;
                                    }
                                }

                                item.Status = "Failed";
                                return;
                            }, true);
                        },
                        null,
                        null);
                    return;
                });
            }
        

        }

    }


    /// <summary>
    /// Row wrapper for one EventInfo: Name reads and writes the model's name, and Status holds the
    /// result of the last fire.
    /// </summary>
    public class EventItem : ViewModelBase<EventInfo, EventViewerViewModel>
    {
        public EventItem(EventInfo info, EventViewerViewModel parent)
            :base(info, parent)
        {

        }

        public string Name
        {
            get { return this.ModelObject.Name; }
            set
            {
                this.ModelObject.Name = value;
                this.OnPropertyChanged("Name", true);
            }
        }

        /// <summary>
        /// Empty until the event is fired from this row.
        /// </summary>
        private string status = string.Empty;

        public string Status
        {
            get 
            { 
                return status;
            }
            set
            {
                status = value;
                this.OnPropertyChanged("Status", true);
            }
        }

    }

}
