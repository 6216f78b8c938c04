/*
 * Models one list in the device configuration: its list type, row count, ordered columns and the
 * byte layout of each row. Changing ListManagerType or ColumnCount reshapes ColumnDefinitions, and
 * both paths end in UpdateSize, which places the columns end to end and rounds the row width up to
 * a multiple of 8. For built-in list types, UpdateRowDefinitions rebuilds the columns from the
 * entity class that ListTypes maps the type to, then points existing list bindings at the rebuilt
 * columns. HeaderText and ColumnDefinitionsPacked are filled only while a serialization in a
 * format other than ConfigToolFormat runs, and are emptied again when it completes. Validation
 * checks that the list type is unique in the project and supported by the hardware, that columns
 * are aligned, and that the row fits within a size limit.
 */
using IxtaTix.Core;
using IxtaTix.Core.ProtoConduit;
using ListManagerType = IxtaTix.Core.ProtoConduit.ListManagerType;
using IxtaTix.ObjectModel.Applications;
using static IxtaTix.ObjectModel.Applications.ApplicationData.BluetoothDevice;
using static IxtaTix.ObjectModel.Applications.ApplicationData.BluetoothFolder;
using static IxtaTix.ObjectModel.Applications.ApplicationData.BluetoothMediaItem;
using static IxtaTix.ObjectModel.Applications.ApplicationData.BluetoothPhonebook;
using static IxtaTix.ObjectModel.Applications.ApplicationData.CANAddressInfo;
using static IxtaTix.ObjectModel.Applications.ApplicationData.ConnectedNetworkInfo;
using static IxtaTix.ObjectModel.Applications.ApplicationData.TextList;
using static IxtaTix.ObjectModel.Applications.ApplicationData.J1939DTC;
using static IxtaTix.ObjectModel.Applications.ApplicationData.CloudReleaseInfo;
using static IxtaTix.ObjectModel.Applications.ApplicationData.BluetoothTextMessage;
using static IxtaTix.ObjectModel.Applications.ApplicationData.BluetoothPlayer;
using static IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp.MediaAppAlbum;
using static IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp.MediaAppArtist;
using static IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp.MediaAppNowPlayingSong;
using static IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp.MediaSource;
using static IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp.MediaAppSong;
using static IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp.MediaAppQuery;
using static IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp.MediaAppRadioData;
using static IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp.MediaAppRadioDiversityData;
using static IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp.StationData;
using static IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp.StringObjectData;
using static IxtaTix.ObjectModel.Applications.ApplicationData.SavedWifiNetwork;
using IxtaTix.ObjectModel.Framework;
using static IxtaTix.ObjectModel.Applications.ApplicationData.TrackInfo;
using static IxtaTix.ObjectModel.Applications.ApplicationData.WayPoint;
using static IxtaTix.ObjectModel.Applications.Maps.Favorites;
using static IxtaTix.ObjectModel.Applications.Maps.LaneInformation;
using static IxtaTix.ObjectModel.Applications.Maps.NavigationSatellite;
using static IxtaTix.ObjectModel.Applications.Maps.TrailSearchHistory;
using static IxtaTix.ObjectModel.Applications.Maps.TrailSearchResults;
using static IxtaTix.ObjectModel.Applications.MediaAppMasterAudioObject;
using static IxtaTix.ObjectModel.Applications.MediaAppZoneAudioObject;
using static IxtaTix.ObjectModel.Applications.PdfOutlineItem;
using static IxtaTix.ObjectModel.Applications.ConfiguredCamera;
using static IxtaTix.ObjectModel.Applications.UsbDevice;
using static IxtaTix.ObjectModel.Applications.UdsNode;
using static IxtaTix.ObjectModel.Applications.UdsDtc;
using static IxtaTix.ObjectModel.Applications.UdsApprovedId;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Programming.ActivityProgramming;
using IxtaTix.ObjectModel.Programming.Structures;
using static IxtaTix.ObjectModel.Applications.PdfSearchResult;
using static IxtaTix.ObjectModel.Applications.GoProCameraList;
using static IxtaTix.ObjectModel.Applications.GoProFileList;
using static IxtaTix.ObjectModel.Applications.ApplicationData.WiFiServerListData;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.Programming.Structures
{
    /// <summary>
    /// Name and GroupName back IHasName and IHasGroup. Most fields live in the EntityBase store
    /// through GetValue and SetValue, keyed by the static EntityProperty objects below.
    /// TypeDescription, Image, NameIdentifier, IsOwnedList and MemoryUsedDescription are computed
    /// on each read and are not stored.
    /// </summary>
    public class ListDefinition : EntityBase, IHasName, IHasGroup
    {
        public static readonly EntityClass ListDefinitionClass = new EntityClass("ListDefinition");

        /// <summary>
        /// Each stored field has its own ordinal, from 100 to 117 with gaps. ListManagerType,
        /// RowCount and ColumnWidth are created without format flags. The others carry both
        /// ConfigToolFormat and LargeDeviceFormat.
        /// </summary>
        public static readonly EntityProperty NameProperty = new EntityProperty(100, "Name", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty ListManagerTypeProperty = new EntityProperty(101, "ListManagerType");
        public static readonly EntityProperty RowCountProperty = new EntityProperty(102, "RowCount");
        public static readonly EntityProperty ColumnCountProperty = new EntityProperty(103, "ColumnCount", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty ColumnWidthProperty = new EntityProperty(104, "ColumnWidth");
        public static readonly EntityProperty ColumnDefinitionsProperty = new EntityProperty(105, "ColumnDefinitions", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty GroupNameProperty = new EntityProperty(107, "GroupName", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty OwnerProperty = new EntityProperty(113, "Owner", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        /// <summary>
        /// HeaderText and ColumnDefinitionsPacked are derived from ColumnDefinitions in
        /// SerializationStarted. SerializationCompleted resets them to empty and null after any
        /// pass that is not ConfigToolFormat.
        /// </summary>
        public static readonly EntityProperty HeaderTextProperty = new EntityProperty(114, "HeaderText", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty ColumnDefinitionsPackedProperty = new EntityProperty(115, "ColumnDefinitionsPacked", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty SurvivesUpgradeProperty = new EntityProperty(116, "SurvivesUpgrade", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty IncludeInAPIProperty = new EntityProperty(117, "IncludeInAPI", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        public bool IncludeInAPI
        {
            get { return GetValue<bool>(IncludeInAPIProperty); }
            set { SetValue(IncludeInAPIProperty, value); }
        }

        /// <summary>
        /// Uses the runtime type through GetType, so a derived class reports its own name instead
        /// of ListDefinition.
        /// </summary>
        public string TypeDescription
        {
            get
            {
                return GetType().Name;
            }
        }
        public Image Image
        {
            get
            {
                return Properties.Resources.table;
            }
        }
        public string GroupName
        {
            get { return GetValue<string>(GroupNameProperty); }
            set { SetValue(GroupNameProperty, value); }
        }

        public EntityCollection<ListDefinitionColumn> ColumnDefinitions
        {
            get { return GetValue<EntityCollection<ListDefinitionColumn>>(ColumnDefinitionsProperty); }
            set { SetValue(ColumnDefinitionsProperty, value); }
        }


        /// <summary>
        /// Computed from Name on every read, so it follows each rename, including the automatic
        /// rename in the ListManagerType setter.
        /// </summary>
        public String NameIdentifier
        {
            get { return Script.CreateIdentifier(Name); }
        }

        public String Name
        {
            get { return GetValue<String>(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public ListManagerType ListManagerType
        {
            get { return GetValue<ListManagerType>(ListManagerTypeProperty); }
            set
            {
                // The old value is read before the store, so the change check below compares
                // against the previous type. The new value is stored even when one of the early
                // returns is taken.
                ListManagerType previousValue = ListManagerType;
                SetValue(ListManagerTypeProperty, value);

                // With no hardware definition, only the type is recorded; columns, name and size
                // stay as they were. CurrentConfiguration itself is dereferenced here, so it must
                // exist whenever this setter runs, the constructor included.
                if (ConfigurationService.CurrentConfiguration.HardwareDefinition == null)
                {
                    return;
                }

                // Don't update anything if no change
                if (previousValue == value)
                {
                    return;
                }

                // If custom type selected, give it 2 columns by default.  The user can add more
                ColumnCount = 0;
                // Setting ColumnCount to 0 first runs the shrink loop in the ColumnCount setter
                // and empties ColumnDefinitions, so each branch starts from no columns. Types at
                // or after CustomList000 in enum order are treated as custom lists here and get
                // two default columns.
                if (value >= ListManagerType.CustomList000)
                {
                    ColumnCount = 2;
                }
                else
                {
                    // Built-in types are renamed after their type and overwrite any user-chosen
                    // name. For example, WayPointList makes the name "WayPointListType". Renaming
                    // can change IsOwnedList, which matches by name.
                    Name = value.ToString() + "Type";

                    List<ListBinding> listBindingItems;
                    // Collects ListBinding entities from the current configuration so
                    // UpdateRowDefinitions can repoint any that referenced an old column GUID.
                    listBindingItems = ConfigurationService.CurrentConfiguration.GatherEntities<ListBinding>(false, true);
                    // The platform's serializer format selects which properties of the layout
                    // class become columns, and the offsets and sizes they get.
                    UpdateRowDefinitions(ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat, listBindingItems);
                }

                // Runs after either branch so offsets and ColumnWidth match the final columns.
                // UpdateRowDefinitions does not call UpdateSize itself, so any offset it took from
                // CalculateOffset is replaced here by the running sum where the two differ.
                UpdateSize();
            }
        }
        /// <summary>
        /// Defaults to 10 in the constructor. In this class it only feeds the MemoryUsedDescription
        /// estimate.
        /// </summary>
        public int RowCount
        {
            get { return GetValue<int>(RowCountProperty); }
            set { SetValue(RowCountProperty, value); }
        }
        public string MemoryUsedDescription
        {
            get
            {
                // headerSize added to start, then (RowCount * ColumnWidth)
                int headerSize = 24;            // Based on ListHeader_t
                // A CustomList estimate stays 0. Every other type counts the 24-byte header plus
                // RowCount rows of ColumnWidth bytes each.
                int entireSize = 0;
                if (ListManagerType != ListManagerType.CustomList)
                {
                    entireSize = headerSize + (RowCount * ColumnWidth);
                }

                // Adds 4 when the total is not a multiple of 8. Example: RowCount 10 and
                // ColumnWidth 48 give 24 + 480 = 504, already a multiple of 8, so nothing is
                // added. UpdateSize keeps ColumnWidth a multiple of 8 and the header is 24, so
                // this branch is reached only when ColumnWidth was set directly to some other
                // value.
                if (entireSize % 8 != 0)
                {
                    entireSize += 4;
                }
                return LanbeTro.Core.Framework.ByteSizes.BytesToString(entireSize);
            }
        }
        public int ColumnCount
        {
            get { return GetValue<int>(ColumnCountProperty); }
            set
            {
                // The new count is stored first. The collection is only reshaped when it exists.
                SetValue(ColumnCountProperty, value);
                if (ColumnDefinitions != null)
                {
                    // This list does not support variable length columns like the custom list does
                    if (value > ColumnDefinitions.Count)
                    {
                        // grow
                        while (value > ColumnDefinitions.Count)
                        {
                            // New columns default to Integer32, with a name made unique against
                            // the existing columns from the base "Column". Their width comes from
                            // the ListDefinitionColumn defaults.
                            ListDefinitionColumn item = new ListDefinitionColumn() { Name = ColumnDefinitions.CreateUniqueName("Column"), ColumnType = ListColumnType.Integer32 };
                            ColumnDefinitions.Add(item);
                        }
                    }
                    else if (value < ColumnDefinitions.Count)
                    {
                        // shrink
                        while (value < ColumnDefinitions.Count)
                        {
                            // Columns are removed from the end, so leading columns keep their
                            // positions and GUIDs. Going from 5 columns to 2 removes index 4 and
                            // then index 3.
                            ColumnDefinitions.RemoveAt(ColumnDefinitions.Count - 1);
                        }
                    }
                }

                // Offsets and the rounded row width are recomputed on every assignment, even when
                // the count already matched.
                UpdateSize();
            }
        }
        public int ColumnWidth
        {
            get { return GetValue<int>(ColumnWidthProperty); }
            set { SetValue(ColumnWidthProperty, value); }
        }
        /// <summary>
        /// Builds a new dictionary on every read. Each list type maps to the EntityClass whose
        /// properties define its record layout, and many types share one class. For example, the
        /// Bluetooth device, hands-free and media device lists all use BluetoothDeviceClass, and
        /// all twenty entries from CustomList000 to CustomList019 use CustomListDataClass. Plain
        /// CustomList maps to EmptyEntityClass. A type with no entry makes UpdateRowDefinitions
        /// return without changing anything.
        /// </summary>
        public static Dictionary<ListManagerType, EntityClass> ListTypes
        {
            get
            {
                return new Dictionary<ListManagerType, EntityClass>
                    {
                        { ListManagerType.CustomList, EmptyEntity.EmptyEntityClass },
                        { ListManagerType.BluetoothDeviceList, BluetoothDeviceClass },
                        { ListManagerType.BluetoothDevicesConnected, BluetoothDeviceClass },
                        { ListManagerType.CANAddressInfoList, CANAddressInfoClass },
                        { ListManagerType.TrackInfoList, TrackInfoClass },
                        { ListManagerType.WayPointList, WayPointClass },
                        { ListManagerType.FavoritesList, WayPointClass },
                        { ListManagerType.TrailHead, WayPointClass },
                        { ListManagerType.BluetoothPhoneBookList, BluetoothPhonebookClass },
                        { ListManagerType.PhoneBookPairedList, BluetoothPhonebookClass },
                        { ListManagerType.PhoneBookFavoriteContactList, BluetoothPhonebookClass },
                        { ListManagerType.PhoneBookMostRecentList, BluetoothPhonebookClass },
                        { ListManagerType.BluetoothTextMessageList, BluetoothTextMessageClass },
                        { ListManagerType.J1939DTCActiveList, J1939DTCClass },
                        { ListManagerType.J1939DTCPreviousList, J1939DTCClass },
                        { ListManagerType.TextListString1, TextListClass },
                        { ListManagerType.TextListString2, TextListClass },
                        { ListManagerType.TextListString3, TextListClass },
                        { ListManagerType.TextListString4, TextListClass },
                        { ListManagerType.TextListString5, TextListClass },
                        { ListManagerType.TextListString6, TextListClass },
                        { ListManagerType.WiFiServerListData, WiFiServerListDataClass },
                        { ListManagerType.ConnectedNetworkInfo, ConnectedNetworkInfoClass },
                        { ListManagerType.MediaActiveSources, MediaSourceClass },
                        { ListManagerType.PreviousTracks, StationDataClass },
                        { ListManagerType.UpcomingTracks, StationDataClass },
                        { ListManagerType.History, StationDataClass },
                        { ListManagerType.PlayedTracksNewContent, StationDataClass },
                        { ListManagerType.MediaAppGenreList, StringObjectDataClass },
                        { ListManagerType.MediaAppRadioData, MediaAppRadioDataClass },
                        { ListManagerType.MediaAppZoneAudioList, MediaAppZoneAudioObjectClass },
                        { ListManagerType.MediaAppMasterAudioList, MediaAppMasterAudioObjectClass },
                        { ListManagerType.NavigationSatelliteList, NavigationSatelliteClass },
                        { ListManagerType.MediaAppLongListObjectType, StringObjectDataClass },
                        { ListManagerType.MediaAppSongType, MediaAppSongClass },
                        { ListManagerType.MediaAppSongTypeContent, MediaAppSongClass },
                        { ListManagerType.MediaAppPlayListType, MediaAppSongClass },
                        { ListManagerType.MediaAppNowPlayingSongType, MediaAppNowPlayingSongClass },
                        { ListManagerType.MediaAppQueryType, MediaAppQueryClass },
                        { ListManagerType.MediaAppArtistListType, MediaAppArtistClass },
                        { ListManagerType.MediaAppAlbumListType, MediaAppAlbumClass },
                        { ListManagerType.MediaAppSearchResultsType, StringObjectDataClass },
                        { ListManagerType.TrackNumbers, StringObjectDataClass },
                        { ListManagerType.NewContent, MediaAppSongClass },
                        { ListManagerType.Favorites, FavoritesClass },
                        { ListManagerType.GoProCameraList, GoProCameraListClass },
                        { ListManagerType.GoProVideoList, GoProFileListClass },
                        { ListManagerType.BluetoothAddDeviceList, BluetoothDeviceClass },
                        { ListManagerType.BluetoothHandsFreeConnnectedList, BluetoothDeviceClass },
                        { ListManagerType.BluetoothHandsFreeNewDevicesList, BluetoothDeviceClass },
                        { ListManagerType.BluetoothHandsFreeSavedDevicesList, BluetoothDeviceClass },
                        { ListManagerType.CloudReleaseInfoList, CloudReleaseInfoClass },
                        { ListManagerType.BluetoothMediaNewDevicesList, BluetoothDeviceClass },
                        { ListManagerType.BluetoothMediaSavedDevicesList, BluetoothDeviceClass },
                        { ListManagerType.BluetoothMediaConnectedDevicesList, BluetoothDeviceClass },
                        { ListManagerType.BluetoothMediaAddDeviceList, BluetoothDeviceClass },
                        { ListManagerType.BluetoothMediaPlayerList, BluetoothPlayerClass },
                        { ListManagerType.BluetoothFolderList, BluetoothFolderClass },
                        { ListManagerType.BluetoothMediaItemList, BluetoothMediaItemClass },
                        { ListManagerType.BluetoothMediaCoverArtList, BluetoothMediaItemClass },
                        { ListManagerType.PdfOutlineList, PdfOutlineItemClass },
                        { ListManagerType.PdfSearchList, PdfSearchResultClass },
                        { ListManagerType.LaneInformation, LaneInformationClass },
                        { ListManagerType.PreferredPlayedTracks, StationDataClass },
                        { ListManagerType.PreferredUpcomingTracks, StationDataClass },
                        { ListManagerType.MediaAppRadioDiversityData, MediaAppRadioDiversityDataClass },
                        { ListManagerType.SavedWifiNetworks, SavedWifiNetworkClass },
                        { ListManagerType.UsbDevice, UsbDeviceClass },
                        { ListManagerType.ConfiguredCamera, ConfiguredCameraClass },
                        { ListManagerType.TrailSearchResults, TrailSearchResultsClass },
                        { ListManagerType.TrailSearchHistory, TrailSearchHistoryClass },
                        { ListManagerType.FileInfoList, FileInfoData.FileInfoDataClass },

                        { ListManagerType.CustomList000, CustomListData.CustomListDataClass },
                        { ListManagerType.CustomList001, CustomListData.CustomListDataClass },
                        { ListManagerType.CustomList002, CustomListData.CustomListDataClass },
                        { ListManagerType.CustomList003, CustomListData.CustomListDataClass },
                        { ListManagerType.CustomList004, CustomListData.CustomListDataClass },
                        { ListManagerType.CustomList005, CustomListData.CustomListDataClass },
                        { ListManagerType.CustomList006, CustomListData.CustomListDataClass },
                        { ListManagerType.CustomList007, CustomListData.CustomListDataClass },
                        { ListManagerType.CustomList008, CustomListData.CustomListDataClass },
                        { ListManagerType.CustomList009, CustomListData.CustomListDataClass },
                        { ListManagerType.CustomList010, CustomListData.CustomListDataClass },
                        { ListManagerType.CustomList011, CustomListData.CustomListDataClass },
                        { ListManagerType.CustomList012, CustomListData.CustomListDataClass },
                        { ListManagerType.CustomList013, CustomListData.CustomListDataClass },
                        { ListManagerType.CustomList014, CustomListData.CustomListDataClass },
                        { ListManagerType.CustomList015, CustomListData.CustomListDataClass },
                        { ListManagerType.CustomList016, CustomListData.CustomListDataClass },
                        { ListManagerType.CustomList017, CustomListData.CustomListDataClass },
                        { ListManagerType.CustomList018, CustomListData.CustomListDataClass },
                        { ListManagerType.CustomList019, CustomListData.CustomListDataClass },
                        { ListManagerType.UdsNodeList, UdsNodeClass },
                        { ListManagerType.UdsDtcList, UdsDtcClass },
                        { ListManagerType.UdsApprovedNodeList, UdsApprovedIdClass },
                     };
            }
        }

        /// <summary>
        /// Holds an entity name, which IsOwnedList resolves with FindChildEntity.
        /// </summary>
        public string Owner
        {
            get { return GetValue<string>(OwnerProperty); }
            set { SetValue(OwnerProperty, value); }
        }

        public bool IsOwnedList
        {
            get
            {
                // Returns true only when Owner names an entity found in the current configuration,
                // that entity is an ApplicationInformation, and one of its ApplicationLists has a
                // ListName exactly equal to this list's Name. An empty Owner, an owner that cannot
                // be found, or any other entity type gives false.
                if (!string.IsNullOrEmpty(Owner))
                {
                    EntityBase owner = ConfigurationService.CurrentConfiguration.FindChildEntity(Owner);

                    if (owner == null)
                    {
                        return false;
                    }
                    if (owner is ApplicationInformation ai)
                    {
                        foreach (ApplicationList appList in ai.ApplicationLists)
                        {
                            if (appList.ListName == this.Name)
                            {
                                return true;
                            }
                        }
                    }

                }
                return false;
            }
        }

        public string HeaderText
        {
            get { return GetValue<string>(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        public byte[] ColumnDefinitionsPacked
        {
            get { return GetValue<byte[]>(ColumnDefinitionsPackedProperty); }
            set { SetValue(ColumnDefinitionsPackedProperty, value); }
        }

        public bool SurvivesUpgrade
        {
            get { return GetValue<bool>(SurvivesUpgradeProperty); }
            set { SetValue(SurvivesUpgradeProperty, value); }
        }

        /// <summary>
        /// ColumnDefinitions is assigned before ListManagerType because that setter can reach the
        /// ColumnCount setter, which reads the collection. RowCount defaults to 10 and
        /// SurvivesUpgrade to true.
        /// </summary>
        public ListDefinition()
        {
            ColumnDefinitions = new EntityCollection<ListDefinitionColumn>();
            ListManagerType = ListManagerType.CustomList;
            RowCount = 10;
            SurvivesUpgrade = true;
        }

        /// <summary>
        /// Rebuilds the columns of a built-in list from the record layout of its entity class, with
        /// a leading RowID column, and moves list bindings that pointed at a replaced column's GUID
        /// over to the column now at that position. A type that is not a key of ListTypes is left
        /// as it is.
        /// </summary>
        public void UpdateRowDefinitions(SerializerFormats currentFormat, List<ListBinding> listBindingItems)
        {
            // name -> GUID
            Dictionary<string, string> idToName = ColumnDefinitions.ToDictionary(x => x.Name, y => y.GuidAsString);

            // Find the binding
            // The Format depends on where it goes.  For Custom List, it gets changed to Clear when writing to XML or JSON
            // For other lists, it gets changed to export.

            // A list type with no record layout in ListTypes keeps its columns.
            if (!ListTypes.TryGetValue(ListManagerType, out EntityClass listManagerDefinition))
            {
                // Returns before any column or binding is touched. idToName holds the columns as
                // they were on entry, and ToDictionary throws if two existing columns share a
                // name.
                return;
            }
            // Only properties visible in currentFormat are used. After RowID, the column order
            // follows the order in which the returned collection yields its Values.
            List<EntityProperty> finalPropertyList = listManagerDefinition.GetEntityProperties(currentFormat).Values.ToList();
            // A synthetic RowID property with ordinal -1 goes first. That -1 ordinal is what later
            // gives it offset 0 and width 4.
            finalPropertyList.Insert(0, new EntityProperty(-1, "RowID") { PropertyType = typeof(int) });
            // The ColumnCount setter grows or trims ColumnDefinitions to exactly this count, so
            // indexing by ndx below stays in range. A layout class with 5 properties gives 6
            // columns. Columns already at those indexes are reused, keeping their GUIDs.
            ColumnCount = finalPropertyList.Count();


            int ndx = 0;
            foreach (EntityProperty item in finalPropertyList)
            {
                // Reusing the column at this index ties a GUID to a position, not to a name. A
                // property whose position changed therefore lands on a column whose GUID differs
                // from the one it had before.
                ListDefinitionColumn existingItem = ColumnDefinitions[ndx];

                if (item.Ordinal == -1)
                {
                    existingItem.ColumnOffset = 0;
                }
                else
                {
                    // The offset comes from the layout class for this format. The ListManagerType
                    // setter later runs UpdateSize, which overwrites it with the running sum if
                    // the two differ.
                    existingItem.ColumnOffset = listManagerDefinition.CalculateOffset(currentFormat, item);
                }
                existingItem.Name = item.PropertyName;
                existingItem.HiddenInScript = item.HideInScripting;

                // A fixed size is checked first, so a fixed-size property becomes CharArray
                // whatever its .NET type. After that, double, float, bool, byte, short and long
                // map to their column types. Any other type, int included, falls through to
                // Integer32.
                if (item.FixedSizeProperty > 0)
                {
                    existingItem.ColumnType = ListColumnType.CharArray;
                }
                else if (item.PropertyType == typeof(double))
                {
                    existingItem.ColumnType = ListColumnType.Double;
                }
                else if (item.PropertyType == typeof(float))
                {
                    existingItem.ColumnType = ListColumnType.Float;
                }
                else if (item.PropertyType == typeof(bool))
                {
                    existingItem.ColumnType = ListColumnType.Bool;
                }
                else if (item.PropertyType == typeof(byte))
                {
                    existingItem.ColumnType = ListColumnType.Integer8;
                }
                else if (item.PropertyType == typeof(short))
                {
                    existingItem.ColumnType = ListColumnType.Integer16;
                }
                else if (item.PropertyType == typeof(long))
                {
                    existingItem.ColumnType = ListColumnType.Integer64;
                }
                else
                {
                    existingItem.ColumnType = ListColumnType.Integer32;
                }

                // RowID is always 4 bytes wide, a fixed-size property takes its fixed size, and
                // anything else takes the size the layout class reports. Example: RowID, a
                // property with FixedSizeProperty 32 and a double reported as 8 give widths 4, 32
                // and 8.
                if (item.Ordinal == -1)
                {
                    existingItem.ColumnWidth = 4;
                }
                else if (item.FixedSizeProperty > 0)
                {
                    existingItem.ColumnWidth = item.FixedSizeProperty;
                }
                else
                {
                    existingItem.ColumnWidth = listManagerDefinition.GetPropertySize(item);
                }

                // scripting
                // get old name for this new name, update all bindings to new names
                string oldGuidAsString;
                // newGuidAsString is the GUID of the column now at this index. oldGuidAsString is
                // the GUID the column with this name had on entry. They differ when a column with
                // this name used to sit at another index, and only then are bindings rewritten.
                string newGuidAsString = existingItem.GuidAsString;
                if (idToName.TryGetValue(item.PropertyName, out oldGuidAsString))
                {
                    if (oldGuidAsString != newGuidAsString)
                    {
                        // Iterates a ToArray snapshot so matched bindings can be removed from
                        // listBindingItems inside the loop. A removed binding is not matched again
                        // by later columns in this call, nor by later calls that receive the same
                        // list. The cast to Framework.ListManagerType compares the two enum types
                        // by underlying numeric value.
                        foreach (ListBinding listBindingItem in listBindingItems.ToArray())
                        {
                            if (listBindingItem.ListName == (Framework.ListManagerType)ListManagerType && listBindingItem.ListColumn == oldGuidAsString)  // i.e. the old name for this column
                            {
                                listBindingItem.ListColumn = existingItem.GuidAsString; // update to the new name
                                listBindingItem.ListColumnType = existingItem.ColumnType;
                                // Add-list-item column mappings keep their own copies of offset,
                                // size and type, so those are refreshed along with the binding's
                                // GUID and type.
                                if (listBindingItem.Parent is AddListItemActivityColumnMapping acm)
                                {
                                    acm.ColumnOffset = existingItem.ColumnOffset;
                                    acm.ColumnSize = existingItem.ColumnWidth;
                                    acm.ColumnType = existingItem.ColumnType;
                                }
                                listBindingItems.Remove(listBindingItem);
                            }
                        }
                    }
                }

                ndx++;
            }
        }

        public void UpdateSize()
        {
            // Offset is just > than the previous size
            int runningOffset = 0;
            // Offsets become running sums of the widths, in collection order. A column is only
            // reassigned when its offset differs from the sum.
            foreach (ListDefinitionColumn item in ColumnDefinitions)
            {
                if (item.ColumnOffset != runningOffset)
                {
                    item.ColumnOffset = runningOffset;
                }
                runningOffset += item.ColumnWidth;
            }

            // Set column Width
            // Headersize is 24 bytes and cannot be set or retrieved from any other source
            // Section of memory is divisible by 8
            // Create even memory sections, should be able to easily pair up on any platform.
            // Round it up to next 8.
            runningOffset = (runningOffset + 7) & (~7);

            // Example: widths 4, 32 and 8 give offsets 0, 4 and 36 and a total of 44, which (44 +
            // 7) & ~7 rounds to 48. A total that is already a multiple of 8 is kept, and an empty
            // collection gives 0. ColumnWidth is only written when the rounded value differs.
            if (ColumnWidth != runningOffset)
            {
                ColumnWidth = runningOffset;
            }
        }

        public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element)
        {
            base.DeserializationComplete(entityDataSerializer, element);
            // Recomputes offsets and the row width after loading, so they agree with the loaded
            // column widths whatever values were stored.
            UpdateSize();
        }
        /// <summary>
        /// Fills the platform-only fields just before writing. ConfigToolFormat is skipped, so
        /// those fields are never built for it.
        /// </summary>
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);

            if (serializer.Format == SerializerFormats.ConfigToolFormat)
            {
                return;
            }

            // Header Conversion
            HeaderText = string.Empty;
            // Joins the column names with a tab between each pair and no trailing tab. Columns
            // RowID, Name and Count give RowID, a tab, Name, a tab, Count. No columns leaves
            // HeaderText empty.
            for (int ndx = 0; ndx < ColumnDefinitions.Count; ndx++)
            {
                HeaderText += ColumnDefinitions[ndx].Name;
                if (ndx != ColumnDefinitions.Count - 1)
                {
                    HeaderText += "\t";
                }
            }

            // Pack the bits
            List<byte> packedDefinitions = new List<byte>();
            // Each column adds 12 bytes: its type as an int, then its width, then its offset, each
            // 4 bytes in the host byte order BitConverter uses. Three columns give 36 bytes, and
            // no columns give an empty array.
            foreach (ListDefinitionColumn item in ColumnDefinitions)
            {
                packedDefinitions.AddRange(BitConverter.GetBytes((int)item.ColumnType));
                packedDefinitions.AddRange(BitConverter.GetBytes(item.ColumnWidth));
                packedDefinitions.AddRange(BitConverter.GetBytes(item.ColumnOffset));
            }
            ColumnDefinitionsPacked = packedDefinitions.ToArray();
        }

        /// <summary>
        /// Clears the platform-only fields again after writing, so they hold values only while a
        /// non-ConfigToolFormat serialization is running.
        /// </summary>
        public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
        {
            base.SerializationCompleted(entityDataSerializer);


            // Mirrors the early return in SerializationStarted, so a ConfigToolFormat pass leaves
            // both fields as they already were.
            if (entityDataSerializer.Format == SerializerFormats.ConfigToolFormat)
            {
                return;
            }

            HeaderText = string.Empty;
            ColumnDefinitionsPacked = null;
        }

        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);

            // there should only be one of these in the project
            if (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists.Count(x => x != this && x.ListManagerType == this.ListManagerType) > 0)
            {
                // Each other list in ProgrammingConfiguration.Lists with the same type counts as a
                // clash. Two clashing lists therefore each add one error of their own.
                validationItems.Add(new ValidationError(this.Name + ": There is more than one list defined for list type " + this.ListManagerType.ToString() + "", "List Definition", ErrorLevel.Error, this));
            }

            // the list manager type has to be supported on the selected hardware
            if (!(ConfigurationService.CurrentConfiguration.HardwareDefinition.SupportedLists.Contains(ListManagerType)))
            {
                // HardwareDefinition is read without a null check here, so validation requires a
                // hardware definition. The ListManagerType setter, by contrast, tolerates its
                // absence.
                validationItems.Add(new ValidationError(this.ListManagerType + ": This list type is not valid on the selected hardware.", "List Definition", ErrorLevel.Error, this));
            }

            if (ColumnDefinitions != null)
            {
                foreach (ListDefinitionColumn item in ColumnDefinitions)
                {
                    // Offsets not divisible by 4 are rejected for Integer64, Integer32, Float,
                    // Double and Bool. The continue skips the halfword check for that column.
                    // Example: an Integer32 at offset 6 fails here, while an Integer16 at offset 6
                    // passes both checks.
                    if (item.ColumnOffset % 4 != 0)
                    {
                        if (item.ColumnType.Equals(ListColumnType.Integer64)
                            || item.ColumnType.Equals(ListColumnType.Integer32)
                            || item.ColumnType.Equals(ListColumnType.Float)
                            || item.ColumnType.Equals(ListColumnType.Double)
                            || item.ColumnType.Equals(ListColumnType.Bool))
                        {
                            validationItems.Add(new ValidationError(item.ColumnType.ToString() + ": This column type needs to start on a word boundary.", "Column Offset", ErrorLevel.Error, this));
                            continue;
                        }
                    }
                    // Only Integer16 is checked for halfword alignment, so an Integer16 at offset
                    // 5 fails. CharArray and Integer8 columns have no alignment rule in this
                    // method.
                    if (item.ColumnOffset % 2 != 0)
                    {
                        if (item.ColumnType.Equals(ListColumnType.Integer16))
                        {
                            validationItems.Add(new ValidationError(item.ColumnType.ToString() + ": This column type needs to start on a halfword boundary.", "Column Offset", ErrorLevel.Error, this));
                        }
                    }
                }
                // The limit for every list type is the fixed size of CustomListData's DataBuffer
                // property. It is checked only when ColumnDefinitions exists.
                if (ColumnWidth > CustomListData.DataBufferProperty.FixedSizeProperty)
                {
                    validationItems.Add(new ValidationError(this.Name + ": Size of this list is bigger than " + CustomListData.DataBufferProperty.FixedSizeProperty.ToString() + " bytes", "List Size", ErrorLevel.Error, this));
                }
            }
        }

        // The Intrinsic will call EntityDataSerializer.Delete with the list that will cause this
        protected override void OnDelete()
        {
            base.OnDelete();
            // Runs after the base deletion, leaving the definition with no columns.
            ColumnDefinitions.Clear();
        }

        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);

            // Check for Unique Name
            string uniqueName = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists.CreateUniqueName(this.Name);
            // CreateUniqueName returns the same name only when no list in Lists uses it yet, and
            // only then is the imported definition added. When the name is taken, nothing is added
            // to Lists here and the import is not renamed.
            if (uniqueName == this.Name)
            {
                // Name isn't being used yet, add it
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists.Add(this);
            }
        }
    }
}
