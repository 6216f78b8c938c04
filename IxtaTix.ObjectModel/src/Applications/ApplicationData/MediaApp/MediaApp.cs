/*
 * Defines six entity types on EntityBase whose public properties are thin typed views over values
 * held by the base class, with no instance fields of their own. Each type declares one static
 * EntityClass built from the type's own name and a set of static EntityProperty descriptors, each
 * pairing a numeric id with a name. Every getter reads through GetValue<T> with its descriptor,
 * and every setter passes the descriptor, the new value and false to SetValue. The types never
 * reference one another. The only member besides accessors and descriptors is MediaSource's
 * SerializationStarted, which only calls the base.
 */
using IxtaTix.ObjectModel.Applications.ApplicationData;
using IxtaTix.ObjectModel.Framework;
using System.Diagnostics.CodeAnalysis;
using IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp;

#pragma warning disable CS1591
namespace IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp
{
    /// <summary>
    /// Code-coverage tools skip this type. MediaAppRadioData, MediaAppRadioDiversityData,
    /// MediaAppSong and MediaSource carry the same attribute; StationData does not.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class MediaAppQuery : EntityBase
    {
        /// <summary>
        /// Static readonly, so one EntityClass object per type is created once and shared by every
        /// instance. The string passed in matches the class name here and in each other type in
        /// this file.
        /// </summary>
        public static readonly EntityClass MediaAppQueryClass = new EntityClass("MediaAppQuery");
        /// <summary>
        /// Id 100 is also the first id in four other types here, so ids are distinct only within
        /// one class, not across the file. FixedSizeProperty is set only on string-typed
        /// descriptors in this file, and every string property has one. Its values here are 256,
        /// 128, 64, 48, 16 and 12.
        /// </summary>
        public static readonly EntityProperty SearchStringProperty = new EntityProperty(100, "SearchString") { DisplayOrdinal = 1, FixedSizeProperty = 256 };

        /// <summary>
        /// Every property in the file follows this pattern. The getter asks the base for the value
        /// under the descriptor as T, and the setter hands value and false to SetValue. Nothing is
        /// checked or converted on the way.
        /// </summary>
        public string SearchString
        {
            get { return GetValue<string>(SearchStringProperty); }
            set { SetValue(SearchStringProperty, value, false); }
        }
    }



    /*
    MediaAppRadiodata class

    */
    [ExcludeFromCodeCoverage]
    public class MediaAppRadioData : EntityBase
    {
        /// <summary>
        /// Twenty-eight descriptors follow, with ids 100 through 126 and then 128. All back int
        /// properties, and none sets DisplayOrdinal or FixedSizeProperty, unlike most descriptors
        /// in the other types.
        /// </summary>
        public static readonly EntityClass MediaAppRadioDataClass = new EntityClass("MediaAppRadioData");
        public static readonly EntityProperty TunerRegionProperty = new EntityProperty(100, "TunerRegion");
        public static readonly EntityProperty TunerBandProperty = new EntityProperty(101, "TunerBand");
        public static readonly EntityProperty TunerFrequencyProperty = new EntityProperty(102, "TunerFrequency");
        public static readonly EntityProperty ScanStateProperty = new EntityProperty(103, "ScanState");
        public static readonly EntityProperty TunerRSSIProperty = new EntityProperty(104, "TunerRSSI");
        public static readonly EntityProperty TunerStereoStatusProperty = new EntityProperty(105, "TunerStereoStatus");
        /// <summary>
        /// The date and time are split over six separate int slots, Year through Second, plus
        /// DateTimeSource, and no combined DateTime property exists. Nothing here checks or relates
        /// them: Month = 13 or Second = 75 is passed to SetValue unchanged, and a reader must fetch
        /// all six to rebuild one timestamp.
        /// </summary>
        public static readonly EntityProperty YearProperty = new EntityProperty(106, "Year");
        public static readonly EntityProperty MonthProperty = new EntityProperty(107, "Month");
        public static readonly EntityProperty DayProperty = new EntityProperty(108, "Day");
        public static readonly EntityProperty HourProperty = new EntityProperty(109, "Hour");
        public static readonly EntityProperty MinuteProperty = new EntityProperty(110, "Minute");
        public static readonly EntityProperty SecondProperty = new EntityProperty(111, "Second");
        public static readonly EntityProperty DateTimeSourceProperty = new EntityProperty(112, "DateTimeSource");
        public static readonly EntityProperty SerialNumberProperty = new EntityProperty(113, "SerialNumber");
        public static readonly EntityProperty TunerSNRProperty = new EntityProperty(114, "TunerSNR");
        public static readonly EntityProperty TunerMultiPathProperty = new EntityProperty(115, "TunerMultiPath");
        public static readonly EntityProperty DigitalChannelProperty = new EntityProperty(116, "DigitalChannel");
        public static readonly EntityProperty ServiceIDProperty = new EntityProperty(117, "ServiceID");
        public static readonly EntityProperty ComponentIDProperty = new EntityProperty(118, "ComponentID");
        public static readonly EntityProperty MainProgramAvailableProperty = new EntityProperty(119, "MainProgramAvailable");
        /// <summary>
        /// The seven side-program flags are separate int slots with ids 120 to 126, each named by
        /// its number, rather than one packed value. Id = 119 + n for SideProgram n, e.g.
        /// SideProgram4Available is 123.
        /// </summary>
        public static readonly EntityProperty SideProgram1AvailableProperty = new EntityProperty(120, "SideProgram1Available");
        public static readonly EntityProperty SideProgram2AvailableProperty = new EntityProperty(121, "SideProgram2Available");
        public static readonly EntityProperty SideProgram3AvailableProperty = new EntityProperty(122, "SideProgram3Available");
        public static readonly EntityProperty SideProgram4AvailableProperty = new EntityProperty(123, "SideProgram4Available");
        public static readonly EntityProperty SideProgram5AvailableProperty = new EntityProperty(124, "SideProgram5Available");
        public static readonly EntityProperty SideProgram6AvailableProperty = new EntityProperty(125, "SideProgram6Available");
        public static readonly EntityProperty SideProgram7AvailableProperty = new EntityProperty(126, "SideProgram7Available");
        /// <summary>
        /// TunerSQI takes id 128, not 127, so the ids in this class are not one unbroken run.
        /// Anything that lists or maps these ids must use 128 for this slot.
        /// </summary>
        public static readonly EntityProperty TunerSQIProperty = new EntityProperty(128, "TunerSQI");

        public int TunerRegion
        {
            get { return GetValue<int>(TunerRegionProperty); }
            set { SetValue(TunerRegionProperty, value, false); }
        }
        public int TunerBand
        {
            get { return GetValue<int>(TunerBandProperty); }
            set { SetValue(TunerBandProperty, value, false); }
        }
        /// <summary>
        /// Stored as an int with no unit given in this class, and nothing here converts it to or
        /// from StationData.FrequencyHz.
        /// </summary>
        public int TunerFrequency
        {
            get { return GetValue<int>(TunerFrequencyProperty); }
            set { SetValue(TunerFrequencyProperty, value, false); }
        }
        public int ScanState
        {
            get { return GetValue<int>(ScanStateProperty); }
            set { SetValue(ScanStateProperty, value, false); }
        }
        public int TunerRSSI
        {
            get { return GetValue<int>(TunerRSSIProperty); }
            set { SetValue(TunerRSSIProperty, value, false); }
        }
        public int TunerStereoStatus
        {
            get { return GetValue<int>(TunerStereoStatusProperty); }
            set { SetValue(TunerStereoStatusProperty, value, false); }
        }
        public int Year
        {
            get { return GetValue<int>(YearProperty); }
            set { SetValue(YearProperty, value, false); }
        }
        public int Month
        {
            get { return GetValue<int>(MonthProperty); }
            set { SetValue(MonthProperty, value, false); }
        }
        public int Day
        {
            get { return GetValue<int>(DayProperty); }
            set { SetValue(DayProperty, value, false); }
        }
        public int Hour
        {
            get { return GetValue<int>(HourProperty); }
            set { SetValue(HourProperty, value, false); }
        }
        public int Minute
        {
            get { return GetValue<int>(MinuteProperty); }
            set { SetValue(MinuteProperty, value, false); }
        }
        public int Second
        {
            get { return GetValue<int>(SecondProperty); }
            set { SetValue(SecondProperty, value, false); }
        }
        public int DateTimeSource
        {
            get { return GetValue<int>(DateTimeSourceProperty); }
            set { SetValue(DateTimeSourceProperty, value, false); }
        }
        public int SerialNumber
        {
            get { return GetValue<int>(SerialNumberProperty); }
            set { SetValue(SerialNumberProperty, value, false); }
        }
        public int TunerSNR
        {
            get { return GetValue<int>(TunerSNRProperty); }
            set { SetValue(TunerSNRProperty, value, false); }
        }
        public int TunerMultiPath
        {
            get { return GetValue<int>(TunerMultiPathProperty); }
            set { SetValue(TunerMultiPathProperty, value, false); }
        }
        public int DigitalChannel
        {
            get { return GetValue<int>(DigitalChannelProperty); }
            set { SetValue(DigitalChannelProperty, value, false); }
        }
        public int ServiceID
        {
            get { return GetValue<int>(ServiceIDProperty); }
            set { SetValue(ServiceIDProperty, value, false); }
        }
        public int ComponentID
        {
            get { return GetValue<int>(ComponentIDProperty); }
            set { SetValue(ComponentIDProperty, value, false); }
        }
        /// <summary>
        /// Availability is stored as int here, not bool as with MediaSource.IsAvailable, so callers
        /// compare numbers rather than test a flag.
        /// </summary>
        public int MainProgramAvailable
        {
            get { return GetValue<int>(MainProgramAvailableProperty); }
            set { SetValue(MainProgramAvailableProperty, value, false); }
        }
        public int SideProgram1Available
        {
            get { return GetValue<int>(SideProgram1AvailableProperty); }
            set { SetValue(SideProgram1AvailableProperty, value, false); }
        }
        public int SideProgram2Available
        {
            get { return GetValue<int>(SideProgram2AvailableProperty); }
            set { SetValue(SideProgram2AvailableProperty, value, false); }
        }
        public int SideProgram3Available
        {
            get { return GetValue<int>(SideProgram3AvailableProperty); }
            set { SetValue(SideProgram3AvailableProperty, value, false); }
        }
        public int SideProgram4Available
        {
            get { return GetValue<int>(SideProgram4AvailableProperty); }
            set { SetValue(SideProgram4AvailableProperty, value, false); }
        }
        public int SideProgram5Available
        {
            get { return GetValue<int>(SideProgram5AvailableProperty); }
            set { SetValue(SideProgram5AvailableProperty, value, false); }
        }
        public int SideProgram6Available
        {
            get { return GetValue<int>(SideProgram6AvailableProperty); }
            set { SetValue(SideProgram6AvailableProperty, value, false); }
        }
        public int SideProgram7Available
        {
            get { return GetValue<int>(SideProgram7AvailableProperty); }
            set { SetValue(SideProgram7AvailableProperty, value, false); }
        }
        public int TunerSQI
        {
            get { return GetValue<int>(TunerSQIProperty); }
            set { SetValue(TunerSQIProperty, value, false); }
        }
    }

    [ExcludeFromCodeCoverage]
    public class MediaAppRadioDiversityData : EntityBase
    {
        /// <summary>
        /// Twenty int descriptors, ids 100 to 119. They form four combined slots, two per-tuner
        /// groups of six with the same members in the same order, and four weight and status slots.
        /// </summary>
        public static readonly EntityClass MediaAppRadioDiversityDataClass = new EntityClass("MediaAppRadioDiversityData");
        public static readonly EntityProperty CombinedRSSIProperty = new EntityProperty(100, "CombinedRSSI");
        public static readonly EntityProperty CombinedSNRProperty = new EntityProperty(101, "CombinedSNR");
        public static readonly EntityProperty CombinedMultipathProperty = new EntityProperty(102, "CombinedMultipath");
        public static readonly EntityProperty CombinedUSNProperty = new EntityProperty(103, "CombinedUSN");
        /// <summary>
        /// The Tuner2 group mirrors the Tuner1 group, and each Tuner2 id is the matching Tuner1 id
        /// plus 6. For example, Tuner1RSSI is 105 and Tuner2RSSI is 111, and Tuner1PhaseAdj is 109
        /// and Tuner2PhaseAdj is 115. Adding a slot to one group alone would break that offset.
        /// </summary>
        public static readonly EntityProperty Tuner1FrequencyProperty = new EntityProperty(104, "Tuner1Frequency");
        public static readonly EntityProperty Tuner1RSSIProperty = new EntityProperty(105, "Tuner1RSSI");
        public static readonly EntityProperty Tuner1SNRProperty = new EntityProperty(106, "Tuner1SNR");
        public static readonly EntityProperty Tuner1MultipathProperty = new EntityProperty(107, "Tuner1Multipath");
        public static readonly EntityProperty Tuner1USNProperty = new EntityProperty(108, "Tuner1USN");
        public static readonly EntityProperty Tuner1PhaseAdjProperty = new EntityProperty(109, "Tuner1PhaseAdj");
        public static readonly EntityProperty Tuner2FrequencyProperty = new EntityProperty(110, "Tuner2Frequency");
        public static readonly EntityProperty Tuner2RSSIProperty = new EntityProperty(111, "Tuner2RSSI");
        public static readonly EntityProperty Tuner2SNRProperty = new EntityProperty(112, "Tuner2SNR");
        public static readonly EntityProperty Tuner2MultipathProperty = new EntityProperty(113, "Tuner2Multipath");
        public static readonly EntityProperty Tuner2USNProperty = new EntityProperty(114, "Tuner2USN");
        public static readonly EntityProperty Tuner2PhaseAdjProperty = new EntityProperty(115, "Tuner2PhaseAdj");
        public static readonly EntityProperty TunerPhaseDiversityWeightProperty = new EntityProperty(116, "TunerPhaseDiversityWeight");
        public static readonly EntityProperty PhaseDiversityStatusProperty = new EntityProperty(117, "PhaseDiversityStatus");
        public static readonly EntityProperty FmhdMrcDiversityStatusProperty = new EntityProperty(118, "FmhdMrcDiversityStatus");
        public static readonly EntityProperty TunerFmhdMrcDiversityWeightProperty = new EntityProperty(119, "TunerFmhdMrcDiversityWeight");


        /// <summary>
        /// The combined slots are stored, not computed. Nothing in this class derives CombinedRSSI
        /// or the other combined values from the Tuner1 and Tuner2 slots, so each is set on its
        /// own.
        /// </summary>
        public int CombinedRSSI
        {
            get { return GetValue<int>(CombinedRSSIProperty); }
            set { SetValue(CombinedRSSIProperty, value, false); }
        }
        public int CombinedSNR
        {
            get { return GetValue<int>(CombinedSNRProperty); }
            set { SetValue(CombinedSNRProperty, value, false); }
        }
        public int CombinedMultipath
        {
            get { return GetValue<int>(CombinedMultipathProperty); }
            set { SetValue(CombinedMultipathProperty, value, false); }
        }
        public int CombinedUSN
        {
            get { return GetValue<int>(CombinedUSNProperty); }
            set { SetValue(CombinedUSNProperty, value, false); }
        }
        public int Tuner1Frequency
        {
            get { return GetValue<int>(Tuner1FrequencyProperty); }
            set { SetValue(Tuner1FrequencyProperty, value, false); }
        }
        public int Tuner1RSSI
        {
            get { return GetValue<int>(Tuner1RSSIProperty); }
            set { SetValue(Tuner1RSSIProperty, value, false); }
        }
        public int Tuner1SNR
        {
            get { return GetValue<int>(Tuner1SNRProperty); }
            set { SetValue(Tuner1SNRProperty, value, false); }
        }
        public int Tuner1Multipath
        {
            get { return GetValue<int>(Tuner1MultipathProperty); }
            set { SetValue(Tuner1MultipathProperty, value, false); }
        }
        public int Tuner1USN
        {
            get { return GetValue<int>(Tuner1USNProperty); }
            set { SetValue(Tuner1USNProperty, value, false); }
        }
        public int Tuner1PhaseAdj
        {
            get { return GetValue<int>(Tuner1PhaseAdjProperty); }
            set { SetValue(Tuner1PhaseAdjProperty, value, false); }
        }
        public int Tuner2Frequency
        {
            get { return GetValue<int>(Tuner2FrequencyProperty); }
            set { SetValue(Tuner2FrequencyProperty, value, false); }
        }
        public int Tuner2RSSI
        {
            get { return GetValue<int>(Tuner2RSSIProperty); }
            set { SetValue(Tuner2RSSIProperty, value, false); }
        }
        public int Tuner2SNR
        {
            get { return GetValue<int>(Tuner2SNRProperty); }
            set { SetValue(Tuner2SNRProperty, value, false); }
        }
        public int Tuner2Multipath
        {
            get { return GetValue<int>(Tuner2MultipathProperty); }
            set { SetValue(Tuner2MultipathProperty, value, false); }
        }
        public int Tuner2USN
        {
            get { return GetValue<int>(Tuner2USNProperty); }
            set { SetValue(Tuner2USNProperty, value, false); }
        }
        public int Tuner2PhaseAdj
        {
            get { return GetValue<int>(Tuner2PhaseAdjProperty); }
            set { SetValue(Tuner2PhaseAdjProperty, value, false); }
        }
        /// <summary>
        /// Both weights and both statuses are plain ints with no range check. A weight of -5 or
        /// 1000 is stored exactly as given.
        /// </summary>
        public int TunerPhaseDiversityWeight
        {
            get { return GetValue<int>(TunerPhaseDiversityWeightProperty); }
            set { SetValue(TunerPhaseDiversityWeightProperty, value, false); }
        }
        public int PhaseDiversityStatus
        {
            get { return GetValue<int>(PhaseDiversityStatusProperty); }
            set { SetValue(PhaseDiversityStatusProperty, value, false); }
        }
        public int FmhdMrcDiversityStatus
        {
            get { return GetValue<int>(FmhdMrcDiversityStatusProperty); }
            set { SetValue(FmhdMrcDiversityStatusProperty, value, false); }
        }
        public int TunerFmhdMrcDiversityWeight
        {
            get { return GetValue<int>(TunerFmhdMrcDiversityWeightProperty); }
            set { SetValue(TunerFmhdMrcDiversityWeightProperty, value, false); }
        }
    }

    [ExcludeFromCodeCoverage]
    public class MediaAppSong : EntityBase
    {
        /// <summary>
        /// Nine descriptors with ids 100, 102, 103 and 106 to 111. Seven carry a DisplayOrdinal,
        /// and AllSongIndex and OriginalQueueIndex carry none. The three string slots each carry a
        /// FixedSizeProperty: 128 for Name and 64 each for Artist and Album.
        /// </summary>
        public static readonly EntityClass MediaAppSongClass = new EntityClass("MediaAppSong");
        public static readonly EntityProperty NameProperty = new EntityProperty(100, "Name") { DisplayOrdinal = 1, FixedSizeProperty = 128 };
        /// <summary>
        /// DisplayOrdinal is set independently of the id, so neither can be derived from the other.
        /// Name pairs id 100 with ordinal 1, Artist pairs 102 with 3, and Duration pairs 107 with
        /// 7.
        /// </summary>
        public static readonly EntityProperty ArtistProperty = new EntityProperty(102, "Artist") { DisplayOrdinal = 3, FixedSizeProperty = 64 };
        public static readonly EntityProperty AlbumProperty = new EntityProperty(103, "Album") { DisplayOrdinal = 4, FixedSizeProperty = 64 };
        public static readonly EntityProperty PlayStateProperty = new EntityProperty(106, "PlayState") { DisplayOrdinal = 6 };
        public static readonly EntityProperty DurationProperty = new EntityProperty(107, "Duration") { DisplayOrdinal = 7 };
        public static readonly EntityProperty AllSongIndexProperty = new EntityProperty(108, "AllSongIndex");
        public static readonly EntityProperty TrackProperty = new EntityProperty(109, "Track") { DisplayOrdinal = 8 };
        public static readonly EntityProperty DiscProperty = new EntityProperty(110, "Disc") { DisplayOrdinal = 9 };
        public static readonly EntityProperty OriginalQueueIndexProperty = new EntityProperty(111, "OriginalQueueIndex");

        /// <summary>
        /// Declared first among the accessors although its descriptor is last. The order of the CLR
        /// properties in this class follows neither the ids nor the ordinals.
        /// </summary>
        public int OriginalQueueIndex
        {
            get { return GetValue<int>(OriginalQueueIndexProperty); }
            set { SetValue(OriginalQueueIndexProperty, value, false); }
        }

        public int Track
        {
            get { return GetValue<int>(TrackProperty); }
            set { SetValue(TrackProperty, value, false); }
        }
        public int Disc
        {
            get { return GetValue<int>(DiscProperty); }
            set { SetValue(DiscProperty, value, false); }
        }
        /// <summary>
        /// AllSongIndex and OriginalQueueIndex are independent int slots. Setting one never changes
        /// the other, and neither is checked against Track or Disc.
        /// </summary>
        public int AllSongIndex
        {
            get { return GetValue<int>(AllSongIndexProperty); }
            set { SetValue(AllSongIndexProperty, value, false); }
        }
        public string Name
        {
            get { return GetValue<string>(NameProperty); }
            set { SetValue(NameProperty, value, false); }
        }
        public int PlayState
        {
            get { return GetValue<int>(PlayStateProperty); }
            set { SetValue(PlayStateProperty, value, false); }
        }

        public int Duration
        {
            get { return GetValue<int>(DurationProperty); }
            set { SetValue(DurationProperty, value, false); }
        }
       
        public string Artist
        {
            get { return GetValue<string>(ArtistProperty); }
            set { SetValue(ArtistProperty, value, false); }
        }
        public string Album
        {
            get { return GetValue<string>(AlbumProperty); }
            set { SetValue(AlbumProperty, value, false); }
        }

    }

    [ExcludeFromCodeCoverage]
    public class MediaSource : EntityBase
    {
        /// <summary>
        /// Twelve descriptors, ids 100 to 111, where each DisplayOrdinal equals the id minus 99.
        /// For example, IsActive is 100 and 1, and FadeLevel is 111 and 12.
        /// </summary>
        public static readonly EntityClass MediaSourceClass = new EntityClass("MediaSource");
        public static readonly EntityProperty IsActiveProperty = new EntityProperty(100, "IsActive") { DisplayOrdinal = 1 };
        public static readonly EntityProperty IsAvailableProperty = new EntityProperty(101, "IsAvailable") { DisplayOrdinal = 2 };
        /// <summary>
        /// Name and SourceInfo are the only string slots in this class, with FixedSizeProperty 48
        /// and 16.
        /// </summary>
        public static readonly EntityProperty NameProperty = new EntityProperty(102, "Name") { DisplayOrdinal = 3, FixedSizeProperty = 48 };
        public static readonly EntityProperty SourceTypeProperty = new EntityProperty(103, "SourceType") { DisplayOrdinal = 4 };
        public static readonly EntityProperty FeatureBitsProperty = new EntityProperty(104, "FeatureBits") { DisplayOrdinal = 5 };
        public static readonly EntityProperty SourceInfoProperty = new EntityProperty(105, "SourceInfo") { DisplayOrdinal = 6, FixedSizeProperty = 16 };
        public static readonly EntityProperty MixerLevelProperty = new EntityProperty(106, "MixerLevel") { DisplayOrdinal = 7 };
        public static readonly EntityProperty IsConnectedProperty = new EntityProperty(107, "IsConnected") { DisplayOrdinal = 8 };
        public static readonly EntityProperty Reserved0Property = new EntityProperty(108, "Reserved0") { DisplayOrdinal = 9 };
        public static readonly EntityProperty Reserved1Property = new EntityProperty(109, "Reserved1") { DisplayOrdinal = 10 };
        public static readonly EntityProperty Reserved2Property = new EntityProperty(110, "Reserved2") { DisplayOrdinal = 11 };

        /// <summary>
        /// FadeLevel continues both sequences after Reserved2, id 111 and ordinal 12, so the
        /// id-minus-99 rule for ordinals still holds.
        /// </summary>
        public static readonly EntityProperty FadeLevelProperty = new EntityProperty(111, "FadeLevel") { DisplayOrdinal = 12 };

        /// <summary>
        /// IsActive, IsAvailable and IsConnected are three independent bool slots. Nothing here
        /// enforces a link between them, so a source can be set active while IsAvailable is false.
        /// </summary>
        public bool IsActive
        {
            get { return GetValue<bool>(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value, false); }
        }
        public bool IsAvailable
        {
            get { return GetValue<bool>(IsAvailableProperty); }
            set { SetValue(IsAvailableProperty, value, false); }
        }
        public string Name
        {
            get { return GetValue<string>(NameProperty); }
            set { SetValue(NameProperty, value, false); }
        }
        /// <summary>
        /// Typed as MediaSourceType rather than int, so GetValue and SetValue are called with that
        /// type. It is the only property in the file whose type is neither int, bool nor string.
        /// </summary>
        public MediaSourceType SourceType
        {
            get { return GetValue<MediaSourceType>(SourceTypeProperty); }
            set { SetValue(SourceTypeProperty, value, false); }
        }

        /// <summary>
        /// Held as a plain int. No bit names or masks are defined in this file, so reading a single
        /// feature means masking this value outside these accessors.
        /// </summary>
        public int FeatureBits
        {
            get { return GetValue<int>(FeatureBitsProperty); }
            set { SetValue(FeatureBitsProperty, value, false); }
        }

        public string SourceInfo
        {
            get { return GetValue<string>(SourceInfoProperty); }
            set { SetValue(SourceInfoProperty, value, false); }
        }
        public bool IsConnected
        {
            get { return GetValue<bool>(IsConnectedProperty); }
            set { SetValue(IsConnectedProperty, value, false); }
        }
        /// <summary>
        /// MixerLevel and FadeLevel are separate int slots with no range check. A value such as -1
        /// is stored as given.
        /// </summary>
        public int MixerLevel
        {
            get { return GetValue<int>(MixerLevelProperty); }
            set { SetValue(MixerLevelProperty, value, false); }
        }
        public bool Reserved0
        {
            get { return GetValue<bool>(Reserved0Property); }
            set { SetValue(Reserved0Property, value, false); }
        }
        public bool Reserved1
        {
            get { return GetValue<bool>(Reserved1Property); }
            set { SetValue(Reserved1Property, value, false); }
        }
        public bool Reserved2
        {
            get { return GetValue<bool>(Reserved2Property); }
            set { SetValue(Reserved2Property, value, false); }
        }
        public int FadeLevel
        {
            get { return GetValue<int>(FadeLevelProperty); }
            set { SetValue(FadeLevelProperty, value, false); }
        }

#pragma warning restore CS1591
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);
        }

    }


    /// <summary>
    /// This type has no ExcludeFromCodeCoverage attribute and compiles with CS1591 active. Its ids
    /// start at 101 rather than 100, and each DisplayOrdinal is the id minus 99. For example, Name
    /// is 101 and 2, and FrequencyHz is 103 and 4.
    /// </summary>
    public class StationData : EntityBase
    {
        public static readonly EntityClass StationDataClass = new EntityClass("StationData");
        public static readonly EntityProperty NameProperty = new EntityProperty(101, "Name") { DisplayOrdinal = 2, FixedSizeProperty = 48 };
        /// <summary>
        /// FrequencyDescription holds text with FixedSizeProperty 12 beside the numeric
        /// FrequencyHz. The two are set separately, and nothing here keeps them consistent.
        /// </summary>
        public static readonly EntityProperty FrequencyDescriptionProperty = new EntityProperty(102, "FrequencyDescription") { DisplayOrdinal = 3, FixedSizeProperty = 12 };
        public static readonly EntityProperty FrequencyHzProperty = new EntityProperty(103, "FrequencyHz") { DisplayOrdinal = 4 };
        /// <summary>
        /// DigitalChannel, ServiceID and ComponentID share names with three MediaAppRadioData slots
        /// but use ids 104 to 106 instead of 116 to 118. A copy between the two types therefore has
        /// to match by property, not by id.
        /// </summary>
        public static readonly EntityProperty DigitalChannelProperty = new EntityProperty(104, "DigitalChannel") { DisplayOrdinal = 5 };
        public static readonly EntityProperty ServiceIDProperty = new EntityProperty(105, "ServiceID") { DisplayOrdinal = 6 };
        public static readonly EntityProperty ComponentIDProperty = new EntityProperty(106, "ComponentID") { DisplayOrdinal = 7 };

        public string Name
        {
            get { return GetValue<string>(NameProperty); }
            set { SetValue(NameProperty, value, false); }
        }
        public string FrequencyDescription
        {
            get { return GetValue<string>(FrequencyDescriptionProperty); }
            set { SetValue(FrequencyDescriptionProperty, value, false); }
        }
        /// <summary>
        /// If the value is in hertz, as the name suggests, int caps it at 2,147,483,647, about 2.15
        /// GHz. A larger frequency cannot be stored in this slot.
        /// </summary>
        public int FrequencyHz
        {
            get { return GetValue<int>(FrequencyHzProperty); }
            set { SetValue(FrequencyHzProperty, value, false); }
        }
        public int DigitalChannel
        {
            get { return GetValue<int>(DigitalChannelProperty); }
            set { SetValue(DigitalChannelProperty, value, false); }
        }
        public int ServiceID
        {
            get { return GetValue<int>(ServiceIDProperty); }
            set { SetValue(ServiceIDProperty, value, false); }
        }
        public int ComponentID
        {
            get { return GetValue<int>(ComponentIDProperty); }
            set { SetValue(ComponentIDProperty, value, false); }
        }
    }

}
#pragma warning restore CS1591
