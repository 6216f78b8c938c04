/*
 * Shows a remote list's rows and sends row changes back over ProtoConduit. Setting IsVisible or
 * IsConnected turns polling on or off through a thread-pool timer. On the first tick after a list
 * type is chosen, GetListValues fetches the column layout (FetchListInfo); that tick and every
 * later one call PopulateList. PopulateList inflates the binary reply, checks its length against
 * GetRowSize, resizes ListData on the main thread and decodes each cell. The edit commands queue
 * background workers that send SetListData messages, each carrying latestListVersion from the last
 * fetch. BuildRowData encodes the edited row in the same column layout that PopulateList decodes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using LanbeTro.Core;
using ListManagerType = IxtaTix.Core.ProtoConduit.ListManagerType;
using System.Windows.Input;
using System.IO;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Windows;

namespace IxtaTix.ModernClient.Controls.ViewModel.RemoteDiagnostics
{
    public class ListViewerViewModel : ViewModelBase<ConfigurationRoot, RemoteDiagnosticsViewModel>
    {
        
        /// <summary>
        /// The detached copy shown in the editor. BuildRowData reads its Properties in column
        /// order, so it must hold one entry per column.
        /// </summary>
        Row currentEditValue;
        private Visibility currentEditVisibility = Visibility.Hidden;
        /// <summary>
        /// Set by AddItem and EditItem. It decides whether SelectEditValue makes a blank row and
        /// whether UpdateValue and SaveList send an Insert at rows.Count or an Update at
        /// SelectedIndex.
        /// </summary>
        bool isAdd;
        bool visible;
        bool isConnected;
        bool polling;
        ListManagerType selectedList;
        /// <summary>
        /// Holds the column types, widths and MaxRows for the selected list. Null means no layout
        /// has been fetched yet, which makes the next tick fetch one.
        /// </summary>
        GetListInfoMessageReceipt currentListInfo;
        ObservableCollection<Row> rows = new ObservableCollection<Row>();
        /// <summary>
        /// The callback runs on the thread pool, so every change to bound data is passed to
        /// InvokeOnMainThread.
        /// </summary>
        Timer timer;
        /// <summary>
        /// Makes a tick that starts while an earlier fetch is still running return at once.
        /// </summary>
        bool fetchInProgress;
        /// <summary>
        /// ListVersion from the last successful data receipt, sent with every change request.
        /// </summary>
        int latestListVersion;

        public bool PollForListChanges
        {
            get { return polling; }
            // There is no change check, so setting true again restarts polling with no delay.
            set
            {
                polling = value;
                if (polling)
                {
                    StartTimer(0); // start at zero delay
                }
                else
                {
                    StopTimer();
                }
            }
        }
        
        void StopTimer()
        {
            // Infinite due time and period disable the timer without disposing it, so StartTimer
            // can re-arm it later.
            timer.Change(Timeout.Infinite, Timeout.Infinite);
        }
        
        void StartTimer(int startDelay)
        {
            // The 1000 ms period rarely matters, because GetListValues stops the timer on entry
            // and re-arms it when it is done. In practice each fetch starts about one second after
            // the previous one ends.
            timer.Change(startDelay, 1000);
        }

        public ListManagerType SelectedListType
        {
            get { return selectedList; }
            set
            {
                selectedList = value;
                // Clearing the layout, which also empties the rows, makes the next tick fetch the
                // layout for the new type.
                CurrentListInfo = null; 
            }
        }

        public IOrderedEnumerable<ListManagerType> ListTypes
        {
            get
            {
                // Built fresh on every get, so raising ListTypes makes the UI re-read the
                // conduit's current types.
                List<ListManagerType> types = new List<ListManagerType>();
                if (IsConnected && ParentViewModelObject.ProtoConduit != null)
                {
                    types.AddRange(ParentViewModelObject.ProtoConduit.ListManagerTypes);
                }

                if(!types.Contains(ListManagerType.None))
                    types.Insert(0, ListManagerType.None);

                // The list is sorted by enum name text, so None lands wherever its name falls
                // alphabetically, not always first.
                return from x in types orderby x.ToString() select x;
            }
        }
        
        /// <summary>
        /// RemoveRow, EditItem and SelectEditValue check this against rows before using it. A
        /// negative value counts as no selection.
        /// </summary>
        public int SelectedIndex { get; set; }

        public bool IsVisible
        {
            get { return visible; }
            set
            {
                visible = value;
                // Polling runs only while the view is both visible and connected.
                PollForListChanges = IsVisible && IsConnected;
            }
        }
        
        public bool IsConnected
        {
            get { return isConnected; }
            set
            {
                // Only a real change does anything, so repeated equal values do not restart the
                // timer or raise notifications.
                if (isConnected != value)
                {
                    isConnected = value;
                    PollForListChanges = IsVisible && IsConnected;
                    // Losing the connection resets the selection to None, which also clears
                    // CurrentListInfo and the rows.
                    if(!isConnected)
                        SelectedListType = ListManagerType.None;

                    OnPropertyChanged("ListTypes");
                    OnPropertyChanged("SelectedListType");
                }
            }
        }

        public GetListInfoMessageReceipt CurrentListInfo
        {
            get { return currentListInfo; }
            set
            {
                currentListInfo = value;
                // Clearing here is why FetchListInfo assigns this property on the main thread,
                // since ListData is bound.
                ListData.Clear();
                OnPropertyChanged("CurrentListInfo");
            }
        }

        public ObservableCollection<Row> ListData
        {
            get
            {
                return rows;
            }
            // The setter ignores its value, so bindings always see the same collection instance.
            set
            {
            }
        }

        public ListViewerViewModel(RemoteDiagnosticsViewModel remoteDiagnosticsViewModel)
            : base(null, remoteDiagnosticsViewModel)
        {
            // The timer is created unarmed and does not fire until PollForListChanges is set to
            // true.
            timer = new Timer(GetListValues);
            selectedList = ListManagerType.None;
        }

        private void GetListValues(object state)
        {
            // Exceptions from a fetch are written to the console and swallowed, so one bad reply
            // does not end polling.
            if (fetchInProgress)
                return;
            StopTimer();
            // First tick after choosing a type: fetch the layout, then the rows. Later ticks go to
            // the next branch and refresh the rows only.
            if (CurrentListInfo == null && SelectedListType != ListManagerType.None)
            {
                if (!fetchInProgress)
                {
                    try
                    {
                        fetchInProgress = true;
                        FetchListInfo();
                        PopulateList();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                    finally
                    {
                        fetchInProgress = false;
                    }
                }
            }
            else if (CurrentListInfo != null)
            {
                try
                {
                    fetchInProgress = true;
                    PopulateList();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
                finally
                {
                    fetchInProgress = false;
                }
            }

            
            // The timer is re-armed only if polling is still on, so turning it off during a fetch
            // stops further ticks.
            if (polling)
            {
                StartTimer(1000);
            }
        }

        private void FetchListInfo()
        {
            GetListInfoMessageHandler infoHandler = new GetListInfoMessageHandler();
            infoHandler.SendMessage.ListType = SelectedListType;
            // ReceiptMessage is read straight after the send. A missing or failed receipt leaves
            // CurrentListInfo null, so the next tick tries again.
            ParentViewModelObject.ProtoConduit.SendProtoMessage(infoHandler);

            if (infoHandler.ReceiptMessage != null && infoHandler.ReceiptMessage.Status == MessageStatus.Success)
            {
                ConfigurationService.CurrentRootInvoker.InvokeOnMainThread(delegate()
                {
                    CurrentListInfo = infoHandler.ReceiptMessage;
                });
                Console.WriteLine("List Info Fetched");
            }
        }
      
        private void PopulateList()
        {
            GetListDataMessageHandler dataHandler = new GetListDataMessageHandler();
            dataHandler.SendMessage.ListType = CurrentListInfo.ListType;
            // Compression is requested, but the receipt's own Compressed flag decides below
            // whether to inflate.
            dataHandler.SendMessage.Compressed = true;
            // Asks for up to MaxRows rows, the whole list as the layout describes it.
            dataHandler.SendMessage.Count = CurrentListInfo.MaxRows;
            ParentViewModelObject.ProtoConduit.SendProtoMessage(dataHandler);

            if (dataHandler.ReceiptMessage != null && dataHandler.ReceiptMessage.Status == MessageStatus.Success)
            {
                if (dataHandler.ReceiptMessage.RowCount < 0)
                    throw new InvalidDataException("Invalid row count in list data.");

                // Computed as long so a large row count cannot overflow. Example: Integer64,
                // Integer32 and a 16-wide CharArray make 28 bytes a row, so 3 rows expect 84
                // bytes.
                long expectedLength = (long)dataHandler.ReceiptMessage.RowCount * GetRowSize();

                byte[] listData = dataHandler.ReceiptMessage.ListData;
                if (dataHandler.ReceiptMessage.Compressed)
                {
                    using (MemoryStream outStream = new MemoryStream())
                    {
                        using (MemoryStream inStream = new MemoryStream(dataHandler.ReceiptMessage.ListData))
                        using (InflaterInputStream decompressed = new InflaterInputStream(inStream))
                        {
                            byte[] chunk = new byte[81920];
                            // Inflation stops at expectedLength, so extra output is never kept. It
                            // stops early if the stream ends, and the length check below catches
                            // that.
                            while (outStream.Length < expectedLength)
                            {
                                int toRead = (int)Math.Min(chunk.Length, expectedLength - outStream.Length);
                                int read = decompressed.Read(chunk, 0, toRead);
                                if (read <= 0)
                                    break;
                                outStream.Write(chunk, 0, read);
                            }
                            listData = outStream.ToArray();
                        }
                    }
                }

                // Ensures the decode loop below, which reads exactly RowCount times the row size
                // bytes, stays inside the buffer.
                if (listData == null || listData.Length < expectedLength)
                    throw new InvalidDataException("List data is shorter than the reported rows.");

                latestListVersion = dataHandler.ReceiptMessage.ListVersion;
                // speed up updating rows by inefficiently adding and removing up to specified count if there's actual data.
                ConfigurationService.CurrentRootInvoker.InvokeOnMainThread(delegate()
                {
                    // Extra empty Rows sized to the column count are added, or surplus rows are
                    // removed from the end. Existing Row objects are reused, so bound items update
                    // in place.
                    if (ListData.Count < dataHandler.ReceiptMessage.RowCount)
                    {
                        for (int i = ListData.Count; i < dataHandler.ReceiptMessage.RowCount; i++)
                        {
                            ListData.Add(new Row(currentListInfo.ColumnData.Count));
                        }
                    }
                    else if (ListData.Count > dataHandler.ReceiptMessage.RowCount)
                    {
                        int diff = ListData.Count - dataHandler.ReceiptMessage.RowCount;
                        for (int i = 0; i < diff; i++)
                        {
                            ListData.RemoveAt(ListData.Count() - 1);
                        }
                    }
                    
                });

                //populate list data properties with the data from the message
                int index = 0;
                for (int r = 0; r < dataHandler.ReceiptMessage.RowCount; r++)
                {
                    for (int c = 0; c < currentListInfo.ColumnData.Count; c++)
                    {
                        ColumnInfo columnInfo = currentListInfo.ColumnData[c];
                        // A data type missing from the switch keeps this text and does not advance
                        // index, matching the zero bytes GetRowSize counts for it.
                        Object val = "(No Data)";
                        Row row = ListData[r];
                        switch (columnInfo.DataType)
                        {
                            case ListDataType.Integer64:
                                val = BitConverter.ToInt64(listData, index);
                                index += 8;
                                break;
                            case ListDataType.Integer32:
                                val = BitConverter.ToInt32(listData, index);
                                index += 4;
                                break;
                            case ListDataType.Float:
                                // Float and Double become "N4" strings (four decimals with group
                                // separators). The integer types stay boxed numbers.
                                val = BitConverter.ToSingle(listData, index).ToString("N4");
                                index += 4;
                                break;
                            case ListDataType.Double:
                                val = BitConverter.ToDouble(listData, index).ToString("N4");
                                index += 8;
                                break;
                            case ListDataType.Bool:
                                // True only when the 32-bit value is exactly 1.
                                val = (BitConverter.ToInt32(listData, index) == 1);
                                index += 4; // the server sends each bool as 4 bytes
                                break;
                            case ListDataType.Integer16:
                                val = BitConverter.ToInt16(listData, index);
                                index += 2;
                                break;
                            case ListDataType.Integer8:
                                val = listData[index];
                                index++;
                                break;
                            case ListDataType.CharArray:
                                // Fixed-width text; the trailing NUL padding is removed.
                                val = Encoding.UTF8.GetString(listData, index, columnInfo.ColumnWidth).TrimEnd(new char[] { '\0' });
                                index += columnInfo.ColumnWidth;
                                break;
                        }
                        // Cells are set on the main thread because Row backs bound UI.
                        ConfigurationService.CurrentRootInvoker.InvokeOnMainThread(delegate()
                        {
                            row.SetProperty(c, val);
                        });
                    }
                    
                }

                Console.WriteLine("List Info Fetched");
            }
            
        }

        /// <summary>
        /// Sums the byte widths of all columns. Example: Integer64, Bool and a 10-wide CharArray
        /// give 8 + 4 + 10 = 22. Unlisted types add 0; a negative width or a total above
        /// int.MaxValue throws.
        /// </summary>
        private int GetRowSize()
        {
            long size = 0;
            for (int c = 0; c < currentListInfo.ColumnData.Count; c++)
            {
                ColumnInfo columnInfo = currentListInfo.ColumnData[c];
                switch (columnInfo.DataType)
                {
                    case ListDataType.Integer64:
                    case ListDataType.Double:
                        size += 8;
                        break;
                    case ListDataType.Integer32:
                    case ListDataType.Float:
                    case ListDataType.Bool:
                        size += 4;
                        break;
                    case ListDataType.Integer16:
                        size += 2;
                        break;
                    case ListDataType.Integer8:
                        size += 1;
                        break;
                    case ListDataType.CharArray:
                        if (columnInfo.ColumnWidth < 0)
                            throw new InvalidDataException("Invalid column width in list info.");
                        size += columnInfo.ColumnWidth;
                        break;
                }
            }
            if (size > int.MaxValue)
                throw new InvalidDataException("Row size in list info is too large.");
            return (int)size;
        }

        public ICommand RemoveRow
        {
            get
            {
                // Sends a one-row Delete at SelectedIndex, stamped with the last seen version. The
                // shown list changes only when the next poll returns.
                return new ViewModelDelegateCommand(delegate()
                {
                    if (CurrentListInfo == null)
                        return;

                    // The send runs on a queued worker, so its blocking call does not hold up the
                    // UI thread.
                    ParentViewModelObject.WorkQueue.QueueWorker(null, delegate(object sender, DoWorkEventArgs eventarg)
                    {
                        SetListDataMessageHandler setDataHandler = new SetListDataMessageHandler();
                        setDataHandler.SendMessage.ListType = CurrentListInfo.ListType;
                        setDataHandler.SendMessage.Count = 1;
                        setDataHandler.SendMessage.StartRow = SelectedIndex;
                        setDataHandler.SendMessage.ListVersion = latestListVersion;                                 
                        setDataHandler.SendMessage.UpdateType = ListUpdateType.Delete;

                        // Nothing is sent when no row is selected.
                        if (SelectedIndex >= 0)
                        {
                            ParentViewModelObject.ProtoConduit.SendProtoMessage(setDataHandler);
                        }
                    }, null, null);
                });
            }
        }
        
        public ICommand ClearList
        {
            get
            {
                return new ViewModelDelegateCommand(delegate()
                {
                    ParentViewModelObject.WorkQueue.QueueWorker(null, delegate(object sender, DoWorkEventArgs eventarg)
                    {
                        SetListDataMessageHandler setDataHandler = new SetListDataMessageHandler();
                        setDataHandler.SendMessage.ListType = CurrentListInfo.ListType;
                        setDataHandler.SendMessage.Count = 0;
                        // The clear is sent as a Delete with Count 0 and StartRow -1, unlike
                        // RemoveRow's one-row delete at a real index.
                        setDataHandler.SendMessage.StartRow = -1;
                        setDataHandler.SendMessage.ListVersion = latestListVersion;                                 
                        setDataHandler.SendMessage.UpdateType = ListUpdateType.Delete;

                        ParentViewModelObject.ProtoConduit.SendProtoMessage(setDataHandler);
                    }, null, null);
                });
            }
        }

        public Row EditValue
        {
            get { return currentEditValue; }
            set
            {
                currentEditValue = value;
                OnPropertyChanged("EditValue");
            }
        }

        /// <summary>
        /// For an add, creates a blank row with one slot per column. For an edit, copies the
        /// selected row's values into a new Row, so edits in the form leave the shown row alone.
        /// </summary>
        public void SelectEditValue()
        {
            if (isAdd)
            {
                if (currentListInfo != null)
                    EditValue = new Row(currentListInfo.ColumnData.Count);
            }
            else if (SelectedIndex < rows.Count && SelectedIndex >= 0)
            {
                Row oldRow = rows[SelectedIndex];
                Row selected = new Row(oldRow.Properties.Count);

                for (int i = 0; i < selected.Properties.Count; i++)
                {
                    selected.Properties[i] = oldRow.Properties[i];
                }

                EditValue = selected;
            }
        }

        public Visibility EditingVisible
        {
            get
            {
                return currentEditVisibility;
            }
            set
            {
                currentEditVisibility = value;
                
                // Every time the editor opens, EditValue is rebuilt from the current mode and
                // selection.
                if (currentEditVisibility == Visibility.Visible)
                    SelectEditValue();

                OnPropertyChanged("EditingVisible");
            }
        }
        public ICommand EditItem
        {
            get
            {
                return new ViewModelDelegateCommand(delegate ()
                {
                    if (CurrentListInfo == null)
                        return;
                    
                    isAdd = false;
                    // Opens the editor only when SelectedIndex points at an existing row;
                    // otherwise it tells the user to pick one.
                    if (SelectedIndex >= 0 && SelectedIndex < rows.Count)
                    {                  
                        EditingVisible = Visibility.Visible;
                    }
                    else
                    {
                        MessageBox.Show("Select a row first");
                    }
                });
            }
        }

        public ICommand AddItem
        {
            get
            {
                return new ViewModelDelegateCommand(delegate ()
                {
                    if (CurrentListInfo == null)
                        return;
                    // Add mode only needs a fetched layout, not a selection.
                    isAdd = true;
                    EditingVisible = Visibility.Visible;
                });
            }
        }

        public ICommand CancelEdit
        {
            get
            {
                return new ViewModelDelegateCommand(delegate ()
                {
                    // Hiding the editor leaves EditValue as it is; the next opening rebuilds it.
                    EditingVisible = Visibility.Hidden;
                });
            }
        }

        public ICommand UpdateValue
        {
            get
            {
                return new ViewModelDelegateCommand(delegate()
                {
                    ParentViewModelObject.WorkQueue.QueueWorker(null, delegate(object sender, DoWorkEventArgs eventarg)
                    {
                        SetListDataMessageHandler setDataHandler = new SetListDataMessageHandler();
                        setDataHandler.SendMessage.ListType = CurrentListInfo.ListType;
                        setDataHandler.SendMessage.Count = 1;
                        setDataHandler.SendMessage.StartRow = isAdd? rows.Count : SelectedIndex; // provided this is less than the list data size, we'll be fine with regards to append.
                        setDataHandler.SendMessage.ListVersion = latestListVersion;                                 
                        setDataHandler.SendMessage.UpdateType = isAdd ? ListUpdateType.Insert : ListUpdateType.Update;
                        setDataHandler.SendMessage.Compressed = false; // nah, too small to be worried
                       
                        // Encodes EditValue in the same byte layout PopulateList decodes.
                        List<byte> dataBuffer = BuildRowData();

                        setDataHandler.SendMessage.ListData = dataBuffer.ToArray();
                        ParentViewModelObject.ProtoConduit.SendProtoMessage(setDataHandler);

                    }, delegate(object sender, RunWorkerCompletedEventArgs eventarg)
                    {
                        // The completion callback hides the editor on the main thread.
                        ConfigurationService.CurrentRootInvoker.InvokeOnMainThread(delegate()
                        {
                            EditingVisible = Visibility.Hidden;
                        });
                    }, null);
                });
            }
        }

        /// <summary>
        /// The reverse of the decode in PopulateList: one fixed-width field per column, in column
        /// order. A null value is sent as 0. Convert parses strings, so values decoded as "N4" text
        /// go back through as numbers. A Bool true becomes 1, matching the == 1 check on decode.
        /// </summary>
        private List<byte> BuildRowData()
        {
            List<byte> buffer = new List<byte>();

            for (int coll = 0; coll < currentListInfo.ColumnData.Count; coll++)
            {
                ColumnInfo columnInfo = currentListInfo.ColumnData[coll];
                Object val = EditValue.Properties[coll];
                if (val == null)
                    val = 0;
                switch (columnInfo.DataType)
                {
                    case ListDataType.Integer64:
                        buffer.AddRange(BitConverter.GetBytes(Convert.ToInt64(val)));
                        break;
                    case ListDataType.Integer32:
                        buffer.AddRange(BitConverter.GetBytes(Convert.ToInt32(val)));
                        break;
                    case ListDataType.Float:
                        buffer.AddRange(BitConverter.GetBytes(Convert.ToSingle(val)));
                        break;
                    case ListDataType.Double:
                        buffer.AddRange(BitConverter.GetBytes(Convert.ToDouble(val)));
                        break;
                    case ListDataType.Bool:
                        buffer.AddRange(BitConverter.GetBytes(Convert.ToInt32(val)));
                        break;
                    case ListDataType.Integer16:
                        buffer.AddRange(BitConverter.GetBytes(Convert.ToInt16(val)));
                        break;
                    case ListDataType.Integer8:
                        // A single byte, matching the one-byte read in PopulateList.
                        buffer.Add(Convert.ToByte(val));
                        break;
                    case ListDataType.CharArray:
                        byte[] tmp = Encoding.UTF8.GetBytes(Convert.ToString(val));
                        // Cuts the text to ColumnWidth bytes. It then backs off while the next
                        // byte is a UTF-8 continuation byte (10xxxxxx), so no character is split.
                        // Example: width 4 and "abcé" (61 62 63 C3 A9): count 4 lands on A9, so it
                        // drops to 3 and sends "abc".
                        int count = Math.Min(tmp.Length, columnInfo.ColumnWidth);
                        while (count > 0 && count < tmp.Length && (tmp[count] & 0xC0) == 0x80)
                            count--;
                        // Zero-pads the field to exactly ColumnWidth bytes, so the row length
                        // equals GetRowSize.
                        int length = columnInfo.ColumnWidth - count;
                        buffer.AddRange(tmp.Take(count));
                        buffer.AddRange(new byte[length]);
                            
                        break;
                }
            }
            return buffer;
        }

        /// <summary>
        /// Like UpdateValue, but also sets SaveList to ask for the list to be saved to file. It
        /// resends the current EditValue as an Insert or Update, and it does not hide the editor.
        /// </summary>
        public ICommand SaveList
        {
            get
            {
                return new ViewModelDelegateCommand(delegate()
                {
                    ParentViewModelObject.WorkQueue.QueueWorker(null, delegate(object sender, DoWorkEventArgs eventarg)
                    {
                        SetListDataMessageHandler setDataHandler = new SetListDataMessageHandler();
                        setDataHandler.SendMessage.ListType = CurrentListInfo.ListType;
                        setDataHandler.SendMessage.Count = 1;
                        setDataHandler.SendMessage.StartRow = isAdd ? rows.Count : SelectedIndex;
                        setDataHandler.SendMessage.ListVersion = latestListVersion;                                 
                        setDataHandler.SendMessage.UpdateType = isAdd ? ListUpdateType.Insert : ListUpdateType.Update;
                        setDataHandler.SendMessage.Compressed = false;
                        setDataHandler.SendMessage.SaveList = true; // save the list out to file
                        List<byte> buffer = BuildRowData();

                        setDataHandler.SendMessage.ListData = buffer.ToArray();
                        ParentViewModelObject.ProtoConduit.SendProtoMessage(setDataHandler);
                    }, null, null);
                    
                });
            }
        }
    }
}
