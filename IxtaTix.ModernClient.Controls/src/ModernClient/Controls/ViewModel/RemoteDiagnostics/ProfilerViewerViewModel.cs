/*
 * Polls a connected device once a second for a serialized system profile while the panel is both
 * visible and connected. It turns the result into a short list of processes for display. Each poll
 * runs on a thread-pool timer, sends a file request through the parent's conduit and deserializes
 * the reply. The list is then rebuilt on the main thread, keeping the five busiest configured
 * applications plus an "Other" row. The list is exposed through a filtered collection view, which
 * the name filter refreshes.
 */
using IxtaTix.Core.ProfilerProto;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using LanbeTro.Core;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Data;

namespace IxtaTix.ModernClient.Controls.ViewModel.RemoteDiagnostics
{
    public class ProfilerViewerViewModel : ViewModelBase<ConfigurationRoot, RemoteDiagnosticsViewModel>
    {
        /// <summary>
        /// A System.Threading.Timer, so GetProcessList runs on a thread-pool thread, not the UI
        /// thread.
        /// </summary>
        private Timer timer;
        private bool polling = false;
        private bool isConnected;
        private bool visible;

        public bool IsVisible
        {
            get => visible;
            set
            {
                visible = value;
                // Polling depends on both flags, so showing the panel while disconnected, or
                // connecting while hidden, leaves the timer stopped.
                PollForListUpdates = IsVisible && IsConnected;
            }
        }

        public bool IsConnected
        {
            get => isConnected;
            set
            {
                if(isConnected != value)
                {
                    isConnected = value;
                    // The list is cleared on every change of connection, so rows from one session
                    // are never shown in the next.
                    processList.Clear();
                    PollForListUpdates = IsVisible && IsConnected;
                }
            }
        }
        //Polling for List
        public bool PollForListUpdates
        {
            get => polling;
            set
            {
                polling = value;
                if (polling)
                {
                    // A zero delay fires the first fetch at once instead of waiting a full second.
                    StartTimer(0);
                }
                else
                {
                    StopTimer();
                }
            }
        }
        private void StopTimer()
        {
            // Disables the timer without disposing it.
            timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        private void StartTimer(int startDelay)
        {
            timer.Change(startDelay, 1000);
        }

        private CollectionViewSource processCollection;
        public ICollectionView ProcessList { get => processCollection.View; set { } }

        private string processNameFilter = string.Empty;
        public string ProcessNameFilter
        {
            get => processNameFilter;
            set
            {
                processNameFilter = value;
                processCollection.View.Refresh();
                OnPropertyChanged(nameof(ProcessNameFilter), true);
            }
        }

        private ObservableCollection<ProfilerProcessItem> processList = new ObservableCollection<ProfilerProcessItem>();

        public ProfilerViewerViewModel(RemoteDiagnosticsViewModel remoteDiagnosticsViewModel) : base(null, remoteDiagnosticsViewModel)
        {
            // Created without a due time, so the timer stays dormant until PollForListUpdates
            // starts it.
            timer = new Timer(GetProcessList);

            processCollection = new CollectionViewSource { Source = processList };
            processCollection.Filter += ProcessCollection_Filter;
        }

        private void ProcessCollection_Filter(object sender, FilterEventArgs e)
        {
            ProfilerProcessItem profilerProcessItem = e.Item as ProfilerProcessItem;

            // Items are rejected unless proven to match. An empty filter accepts every process
            // item, and any other filter matches as a case-insensitive substring of Name.
            e.Accepted = false;

            if (profilerProcessItem != null
                && (profilerProcessItem.Name.ToLowerInvariant().Contains(processNameFilter.ToLowerInvariant())
                   || processNameFilter == string.Empty))
            {
                 e.Accepted = true;
            }
        }

        private void GetProcessList(object state)
        {
            //Get File from Profiler.
            StopTimer();
            try
            {
                GetFileMessageHandler fileMessage = new GetFileMessageHandler();
                fileMessage.SendMessage.Location = FileLocation.FileSystem;
                fileMessage.SendMessage.Name = "SystemProfiler.pbuff";
                ParentViewModelObject.ProtoConduit.SendProtoMessage(fileMessage);

                //Recieve Message
                if (fileMessage.ReceiptMessage != null && fileMessage.ReceiptMessage.Status == MessageStatus.Success)
                {
                    SystemProfiler systemProfiler = Serializer.Deserialize<SystemProfiler>(fileMessage.FileData);
                    // Checked after the reply arrives, so a result that lands after polling was
                    // turned off is discarded.
                    if (polling)
                    {
                        ConfigurationService.CurrentRootInvoker.InvokeOnMainThread(() =>
                        {
                            processList.Clear();

                            List<ProfilerProcessItem> currentProcessList = new List<ProfilerProcessItem>();

                            float otherCPU = 0;
                            int otherMemory = 0;
                            foreach (ProfilerProcess currentProcess in systemProfiler.Processes)
                            {
                                ProfilerProcessItem profilerProcessItem = new ProfilerProcessItem(currentProcess, this);
                                bool processFound = false;
                                // A process is kept if its name contains any configured
                                // application's description. The break stops after the first
                                // match, so a process is counted only once, and every unmatched
                                // process goes into the "Other" totals.
                                foreach (var currentApplication in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.ToList())
                                {
                                    if(profilerProcessItem.Name.Contains(currentApplication.ApplicationDescription))
                                    {
                                        currentProcessList.Add(profilerProcessItem);
                                        processFound = true;
                                        break;
                                    }
                                }

                                if (!processFound)
                                {
                                    otherCPU += profilerProcessItem.CpuPercent;
                                    otherMemory += profilerProcessItem.MemoryUsage;
                                }
                            }

                            List<ProfilerProcessItem> sortedProcessList = currentProcessList.OrderByDescending(p => p.CpuPercent).ToList();
                            // Keeps the five busiest matches and folds the rest into "Other". For
                            // example, matches at 30, 20, 10, 5, 4, 3 and 2 percent plus 6 percent
                            // unmatched give 30, 20, 10, 5, 4 and Other at 11.
                            List<ProfilerProcessItem> filteredList = sortedProcessList.Take(5).ToList();

                            otherCPU += sortedProcessList.Skip(5).Sum(p => p.CpuPercent);
                            otherMemory += sortedProcessList.Skip(5).Sum(p => p.MemoryUsage);

                            // The "Other" row is always added, even when its totals are zero, and
                            // its memory sum is cast from int to uint.
                            ProfilerProcess profilerProcess = new ProfilerProcess
                            {
                                Name = "Other",
                                CpuPercent = otherCPU,
                                MemoryUsage = (uint)otherMemory
                            };

                            filteredList.Add(new ProfilerProcessItem(profilerProcess, this));
                            // Re-sorting after adding "Other" places it by its CPU. In the example
                            // above, the displayed order is 30, 20, 11, 10, 5, 4.
                            foreach(var currentProcess in filteredList.OrderByDescending(p => p.CpuPercent).ToList())
                            {
                                processList.Add( currentProcess );
                            }

                        }, true);
                    }
                }
            }
            catch { }
            Console.WriteLine("Process List info Fetched");
            if (polling)
            {
                StartTimer(1000);
            }
        }
    }
}
