/*
 * Describes a Bluetooth application-data entity for a configuration. It declares numbered property
 * descriptors, exposes typed accessors over them, and gives each mapping a default
 * reserved-string, variable or event name inside one shared group. The mapping accessors keep
 * their values in the entity through the base class's GetValue and SetValue, keyed by the static
 * descriptors. The profile selection, communication interface and audio output are not kept on the
 * entity. They read and write the initial value of a named variable in the current programming
 * configuration, so every instance reading that configuration sees the same values. The boolean
 * profile properties are views over bits of that one profile-selection value.
 */
using System;
using System.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using LanbeTro.Core;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// Define bluetooth profile.
    /// </summary>
    public class BluetoothData : ApplicationDataBase
    {
        /// <summary>
        /// Entity class tag for this type, created once and shared by all instances; the string
        /// passed in matches the class name.
        /// </summary>
        public static readonly EntityClass BluetoothDeviceClass = new EntityClass("BluetoothData");

        /// <summary>
        /// Each descriptor pairs a numeric id with the name of the CLR property it backs. The name
        /// comes from nameof, so renaming a property keeps the pair in step. The accessors below
        /// pass these descriptors to GetValue and SetValue. The ids in this class run from 101 to
        /// 125 with no repeat, and the four reserved-string descriptors take 101 to 104.
        /// </summary>
        public static readonly ReservedStringMappingProperty AVRCPSongTitleProperty = new ReservedStringMappingProperty(101, nameof(AVRCPSongTitle));
        public static readonly ReservedStringMappingProperty AVRCPArtistProperty = new ReservedStringMappingProperty(102, nameof(AVRCPArtist));
        public static readonly ReservedStringMappingProperty AVRCPAlbumTitleProperty = new ReservedStringMappingProperty(103, nameof(AVRCPAlbumTitle));
        public static readonly ReservedStringMappingProperty AVRCPGenreProperty = new ReservedStringMappingProperty(104, nameof(AVRCPGenre));
        /// <summary>
        /// Variable-mapping descriptors for the media-control values take ids 105 to 114. Their
        /// accessors return VariableMappingEntityBaseSingle objects rather than raw numbers.
        /// </summary>
        public static readonly VariableMappingProperty AVRCPTrackNumberProperty = new VariableMappingProperty(105, nameof(AVRCPTrackNumber));
        public static readonly VariableMappingProperty AVRCPTotalTrackNumberProperty = new VariableMappingProperty(106, nameof(AVRCPTotalTrackNumber));
        public static readonly VariableMappingProperty AVRCPCurrentTrackLengthProperty = new VariableMappingProperty(107, nameof(AVRCPCurrentTrackLength));
        public static readonly VariableMappingProperty AVRCPCurrentTrackPositionProperty = new VariableMappingProperty(108, nameof(AVRCPCurrentTrackPosition));
        public static readonly VariableMappingProperty AVRCPEqualizerProperty = new VariableMappingProperty(109, nameof(AVRCPEqualizer));
        public static readonly VariableMappingProperty AVRCPRepeatProperty = new VariableMappingProperty(110, nameof(AVRCPRepeat));
        public static readonly VariableMappingProperty AVRCPShuffleProperty = new VariableMappingProperty(111, nameof(AVRCPShuffle));
        public static readonly VariableMappingProperty AVRCPScanProperty = new VariableMappingProperty(112, nameof(AVRCPScan));
        public static readonly VariableMappingProperty AVRCPPlaybackStatusProperty = new VariableMappingProperty(113, nameof(AVRCPPlaybackStatus));
        public static readonly VariableMappingProperty AVRCPCapabilitiesStatusProperty = new VariableMappingProperty(114, nameof(AVRCPCapabilitiesStatus));
        /// <summary>
        /// Only the seven hands-free descriptors, 115 to 121, set HelpText; the other descriptors
        /// leave it at the descriptor type's default.
        /// </summary>
        public static readonly VariableMappingProperty HFPNetworkStatusProperty = new VariableMappingProperty(115, nameof(HFPNetworkStatus)) { HelpText = "Network Status" };
        public static readonly VariableMappingProperty HFPSignalProperty = new VariableMappingProperty(116, nameof(HFPSignal)) { HelpText = "Signal Status" };
        public static readonly VariableMappingProperty HFPRoamProperty = new VariableMappingProperty(117, nameof(HFPRoam)) { HelpText = "Roam Status" };
        public static readonly VariableMappingProperty HFPBatteryChargeProperty = new VariableMappingProperty(118, nameof(HFPBatteryCharge)) { HelpText = "Battery Status" };
        public static readonly VariableMappingProperty HFPCallStatusProperty = new VariableMappingProperty(119, nameof(HFPCallStatus)) { HelpText = "Current Call Status: 0: inactive. 1: active" };
        /// <summary>
        /// The help text lists four call-setup states, 0 to 3, for the mapped variable; nothing in
        /// this class checks that a value falls in that range.
        /// </summary>
        public static readonly VariableMappingProperty HFPCallSetupProperty = new VariableMappingProperty(120, nameof(HFPCallSetup)) { HelpText = "Current Call Setup Status : 0: not currently in call set up. 1: an incoming call process ongoing. 2: an outgoing call set up is ongoing. 3: remote party being alerted in an outgoing call." };
        public static readonly VariableMappingProperty HFPCallHeldProperty = new VariableMappingProperty(121, nameof(HFPCallHeld)) { HelpText = "Current Call Held Status: 0: inactive. 1: active" };
        /// <summary>
        /// This is the only event-mapping descriptor in the class. The constructor ties its entity
        /// to CallerIDData as the type of data its event receives.
        /// </summary>
        public static readonly EventMappingProperty HFPCallerIDDataProperty = new EventMappingProperty(122, nameof(HFPCallerIDData));

        /// <summary>
        /// These two descriptors are plain EntityProperty objects whose serializer formats combine
        /// config-tool and large-device with a bitwise OR. Their CLR accessors below do not call
        /// GetValue or SetValue; they go straight to configuration variables.
        /// </summary>
        public static readonly EntityProperty CommunicationInterfaceProperty = new EntityProperty(123, nameof(CommunicationInterface), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty AudioOutputProperty = new EntityProperty(124, nameof(AudioOutput), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        /// <summary>
        /// Descriptor for the iAP availability mapping, id 125. The field name ends in Variable
        /// where the others do not, but nameof still pairs it with the iAPAvailable property.
        /// </summary>
        public static readonly VariableMappingProperty iAPAvailableVariableProperty = new VariableMappingProperty(125, nameof(iAPAvailable));

        /// <summary>
        /// Every mapping entity receives this value as DefaultGroupName in the constructor, so
        /// changing it moves all 23 group defaults at once.
        /// </summary>
        public const string BluetoothGroupName = "Bluetooth Profile Manager";

        /// <summary>
        /// Bluetooth Profile to enable
        /// </summary>
        public BluetoothProfileName BluetoothProfileName
        {
            // Finds the variable named Bluetooth.ProfileSelection with an exact, case-sensitive
            // string match and casts its integer initial value to the flags enum. The value lives
            // in the current configuration, not in this object, so it follows whichever
            // configuration ConfigurationService holds at the moment of the call. A variable with
            // this name has to exist already for the read to produce a value.
            get => (BluetoothProfileName)ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Bluetooth.ProfileSelection").InitialValueInt;
            // Writes the enum back as an int into the same variable's InitialValueInt. Each
            // per-profile setter below first reads the current mask through the getter and then
            // calls this, so every toggle is a read followed by this write.
            set => ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Bluetooth.ProfileSelection").InitialValueInt = (int)value;
        }

        #region ReservedStringMapping

        /// <summary>
        /// Song Title
        /// </summary>
        public ReservedStringMappingEntityBaseSingle AVRCPSongTitle
        {
            // The constructor assigns a new entity through this setter first and only afterwards
            // sets its default name and group, reading it back through this getter.
            get => GetValue<ReservedStringMappingEntityBaseSingle>(AVRCPSongTitleProperty);
            set => SetValue(AVRCPSongTitleProperty, value);
        }

        /// <summary>
        /// Artist
        /// </summary>
        public ReservedStringMappingEntityBaseSingle AVRCPArtist
        {
            get => GetValue<ReservedStringMappingEntityBaseSingle>(AVRCPArtistProperty);
            set => SetValue(AVRCPArtistProperty, value);
        }

        /// <summary>
        /// Album Title
        /// </summary>
        public ReservedStringMappingEntityBaseSingle AVRCPAlbumTitle
        {
            get => GetValue<ReservedStringMappingEntityBaseSingle>(AVRCPAlbumTitleProperty);
            set => SetValue(AVRCPAlbumTitleProperty, value);
        }

        /// <summary>
        /// Genre
        /// </summary>
        public ReservedStringMappingEntityBaseSingle AVRCPGenre
        {
            get => GetValue<ReservedStringMappingEntityBaseSingle>(AVRCPGenreProperty);
            set => SetValue(AVRCPGenreProperty, value);
        }

        #endregion

        #region VariableMapping

        /// <summary>
        /// Track Number
        /// </summary>
        public VariableMappingEntityBaseSingle AVRCPTrackNumber
        {
            // This getter and the ones below follow the same pattern. The type argument given to
            // GetValue has to match the type the setter stores under the same descriptor.
            get => GetValue<VariableMappingEntityBaseSingle>(AVRCPTrackNumberProperty);
            set => SetValue(AVRCPTrackNumberProperty, value);
        }

        public VariableMappingEntityBaseSingle AVRCPTotalTrackNumber
        {
            get => GetValue<VariableMappingEntityBaseSingle>(AVRCPTotalTrackNumberProperty);
            set => SetValue(AVRCPTotalTrackNumberProperty, value);
        }
        
        public VariableMappingEntityBaseSingle AVRCPCurrentTrackLength
        {
            get => GetValue<VariableMappingEntityBaseSingle>(AVRCPCurrentTrackLengthProperty);
            set => SetValue(AVRCPCurrentTrackLengthProperty, value);
        }
        
        public VariableMappingEntityBaseSingle AVRCPCurrentTrackPosition
        {
            // Track length and track position are separate mappings with separate default
            // variables, Bluetooth.CurrentTrackLength and Bluetooth.CurrentTrackPosition.
            get => GetValue<VariableMappingEntityBaseSingle>(AVRCPCurrentTrackPositionProperty);
            set => SetValue(AVRCPCurrentTrackPositionProperty, value);
        }
        
        public VariableMappingEntityBaseSingle AVRCPEqualizer
        {
            get => GetValue<VariableMappingEntityBaseSingle>(AVRCPEqualizerProperty);
            set => SetValue(AVRCPEqualizerProperty, value);
        }
        
        public VariableMappingEntityBaseSingle AVRCPRepeat
        {
            get => GetValue<VariableMappingEntityBaseSingle>(AVRCPRepeatProperty);
            set => SetValue(AVRCPRepeatProperty, value);
        }
        
        public VariableMappingEntityBaseSingle AVRCPShuffle
        {
            get => GetValue<VariableMappingEntityBaseSingle>(AVRCPShuffleProperty);
            set => SetValue(AVRCPShuffleProperty, value);
        }

        public VariableMappingEntityBaseSingle AVRCPScan
        {
            get => GetValue<VariableMappingEntityBaseSingle>(AVRCPScanProperty);
            set => SetValue(AVRCPScanProperty, value);
        }
        
        public VariableMappingEntityBaseSingle AVRCPPlaybackStatus
        {
            get => GetValue<VariableMappingEntityBaseSingle>(AVRCPPlaybackStatusProperty);
            set => SetValue(AVRCPPlaybackStatusProperty, value);
        }
        
        public VariableMappingEntityBaseSingle AVRCPCapabilitiesStatus
        {
            get => GetValue<VariableMappingEntityBaseSingle>(AVRCPCapabilitiesStatusProperty);
            set => SetValue(AVRCPCapabilitiesStatusProperty, value);
        }

        /// <summary>
        /// The hands-free mappings start here. They are stored the same way as the media mappings;
        /// only their descriptors carry help text.
        /// </summary>
        public VariableMappingEntityBaseSingle HFPNetworkStatus
        {
            get => GetValue<VariableMappingEntityBaseSingle>(HFPNetworkStatusProperty);
            set => SetValue(HFPNetworkStatusProperty, value);
        }
        
        public VariableMappingEntityBaseSingle HFPSignal
        {
            get => GetValue<VariableMappingEntityBaseSingle>(HFPSignalProperty);
            set => SetValue(HFPSignalProperty, value);
        }

        public VariableMappingEntityBaseSingle HFPRoam
        {
            get => GetValue<VariableMappingEntityBaseSingle>(HFPRoamProperty);
            set => SetValue(HFPRoamProperty, value);
        }
        
        public VariableMappingEntityBaseSingle HFPBatteryCharge
        {
            get => GetValue<VariableMappingEntityBaseSingle>(HFPBatteryChargeProperty);
            set => SetValue(HFPBatteryChargeProperty, value);
        }
        
        /// <summary>
        /// The descriptor's help text reads 0 as inactive and 1 as active; HFPCallHeld uses the
        /// same 0/1 reading in its own help text.
        /// </summary>
        public VariableMappingEntityBaseSingle HFPCallStatus
        {
            get => GetValue<VariableMappingEntityBaseSingle>(HFPCallStatusProperty);
            set => SetValue(HFPCallStatusProperty, value);
        }
        
        public VariableMappingEntityBaseSingle HFPCallSetup
        {
            get => GetValue<VariableMappingEntityBaseSingle>(HFPCallSetupProperty);
            set => SetValue(HFPCallSetupProperty, value);
        }
        
        public VariableMappingEntityBaseSingle HFPCallHeld
        {
            get => GetValue<VariableMappingEntityBaseSingle>(HFPCallHeldProperty);
            set => SetValue(HFPCallHeldProperty, value);
        }

        /// <summary>
        /// Unlike the surrounding properties, this is an event mapping. The constructor gives it an
        /// event name and a CallerIDData receive type rather than a variable name.
        /// </summary>
        public EventMappingEntitySingle HFPCallerIDData
        {
            get => GetValue<EventMappingEntitySingle>(HFPCallerIDDataProperty);
            set => SetValue(HFPCallerIDDataProperty, value);
        }

        public BluetoothCommunicationInterface CommunicationInterface
        {
            // Reads the Bluetooth.CommunicationType variable's integer initial value and casts it
            // to the enum. Like the profile selection, this value is shared through the current
            // configuration rather than stored on this entity.
            get => (BluetoothCommunicationInterface)ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(
                        x => x.Name.Equals("Bluetooth.CommunicationType")).InitialValueInt;
            set
            {
                // The setter assigns the int to InitialValue, while the getter reads
                // InitialValueInt, so a round trip relies on InitialValueInt reflecting what
                // InitialValue holds.
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(
                       x => x.Name.Equals("Bluetooth.CommunicationType")).InitialValue = (int)value;
            }
        }

        public BluetoothAudioOutput AudioOutput
        {
            // Same pattern for the audio-output enum, backed by the Bluetooth.AudioOutputType
            // variable. The name match uses string.Equals, which is ordinal and case-sensitive
            // like the == used for the profile selection.
            get => (BluetoothAudioOutput)ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(
                x => x.Name.Equals("Bluetooth.AudioOutputType")).InitialValueInt;
            set
            {
                // As with the communication interface, the write goes to InitialValue while the
                // read above uses InitialValueInt.
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(
                       x => x.Name.Equals("Bluetooth.AudioOutputType")).InitialValue = (int)value;
            }
        }

        public VariableMappingEntityBaseSingle iAPAvailable
        {
            // Although it follows the two configuration-backed properties, iAP availability is an
            // ordinary entity-stored mapping like the AVRCP and HFP ones.
            get => GetValue<VariableMappingEntityBaseSingle>(iAPAvailableVariableProperty);
            set => SetValue(iAPAvailableVariableProperty, value);
        }
        #endregion

        #region Bluetooth Profile Management

        /// <summary>
        /// Each boolean property in this region is a view over one flag of BluetoothProfileName and
        /// has no storage of its own. The getter uses Enum.HasFlag, which returns true when every
        /// bit of the named flag is set in the mask.
        /// </summary>
        public bool SppEnabled
        {
            // Every flag read goes through BluetoothProfileName, which searches the
            // configuration's variables with FirstOrDefault, so its cost grows with the number of
            // variables.
            get => BluetoothProfileName.HasFlag(BluetoothProfileName.Spp);
            set
            {
                // Setting true ORs the bit in, and setting false clears it with AND NOT; every
                // other profile bit stays as it was. Example: with Spp and Hfp enabled, SppEnabled
                // = false reads that mask, clears Spp and writes back a mask holding only Hfp.
                if (value)
                {
                    // The compound assignment expands to a get of BluetoothProfileName followed by
                    // a set. It reads the configuration variable and then writes it, so two
                    // toggles in a row each see the previous write.
                    BluetoothProfileName |= BluetoothProfileName.Spp;
                }
                else
                {
                    // ~ inverts every bit of the flag, so the AND keeps all other bits. Assigning
                    // the same boolean twice gives the same mask, because both OR and AND NOT are
                    // idempotent.
                    BluetoothProfileName &= ~BluetoothProfileName.Spp;
                }
            }
        }

        /// <summary>
        /// No setter here enforces which profiles may be combined. Enabling HfpAg changes only the
        /// bits of the HfpAg value and leaves Hfp's property to its own bits.
        /// </summary>
        public bool HfpAgEnabled
        {
            get => BluetoothProfileName.HasFlag(BluetoothProfileName.HfpAg);
            set
            {
                if (value)
                {
                    BluetoothProfileName |= BluetoothProfileName.HfpAg;
                }
                else
                {
                    BluetoothProfileName &= ~BluetoothProfileName.HfpAg;
                }
            }
        }

        public bool HfpEnabled
        {
            get => BluetoothProfileName.HasFlag(BluetoothProfileName.Hfp);
            set
            {
                if (value)
                {
                    BluetoothProfileName |= BluetoothProfileName.Hfp;
                }
                else
                {
                    BluetoothProfileName &= ~BluetoothProfileName.Hfp;
                }
            }
        }

        public bool OppEnabled
        {
            get => BluetoothProfileName.HasFlag(BluetoothProfileName.Opp);
            set
            {
                if (value)
                {
                    BluetoothProfileName |= BluetoothProfileName.Opp;
                }
                else
                {
                    BluetoothProfileName &= ~BluetoothProfileName.Opp;
                }
            }
        }

        /// <summary>
        /// The sink and source roles are toggled independently; enabling both writes both flags
        /// into the mask.
        /// </summary>
        public bool A2dpSinkEnabled
        {
            get => BluetoothProfileName.HasFlag(BluetoothProfileName.A2dpSink);
            set
            {
                if (value)
                {
                    BluetoothProfileName |= BluetoothProfileName.A2dpSink;
                }
                else
                {
                    BluetoothProfileName &= ~BluetoothProfileName.A2dpSink;
                }
            }
        }

        public bool A2dpSourceEnabled
        {
            get => BluetoothProfileName.HasFlag(BluetoothProfileName.A2dpSource);
            set
            {
                if (value)
                {
                    BluetoothProfileName |= BluetoothProfileName.A2dpSource;
                }
                else
                {
                    BluetoothProfileName &= ~BluetoothProfileName.A2dpSource;
                }
            }
        }

        /// <summary>
        /// Turning the AVRCP flags on or off touches only the profile mask. The AVRCP mapping
        /// entities created in the constructor stay configured on the entity either way.
        /// </summary>
        public bool AvrcpSourceEnabled
        {
            get => BluetoothProfileName.HasFlag(BluetoothProfileName.AvrcpSource);
            set
            {
                if (value)
                {
                    BluetoothProfileName |= BluetoothProfileName.AvrcpSource;
                }
                else
                {
                    BluetoothProfileName &= ~BluetoothProfileName.AvrcpSource;
                }
            }
        }

        public bool AvrcpTargetEnabled
        {
            get => BluetoothProfileName.HasFlag(BluetoothProfileName.AvrcpTarget);
            set
            {
                if (value)
                {
                    BluetoothProfileName |= BluetoothProfileName.AvrcpTarget;
                }
                else
                {
                    BluetoothProfileName &= ~BluetoothProfileName.AvrcpTarget;
                }
            }
        }

        public bool HidEnabled
        {
            get => BluetoothProfileName.HasFlag(BluetoothProfileName.Hid);
            set
            {
                if (value)
                {
                    BluetoothProfileName |= BluetoothProfileName.Hid;
                }
                else
                {
                    BluetoothProfileName &= ~BluetoothProfileName.Hid;
                }
            }
        }

        public bool HspAgEnabled
        {
            get => BluetoothProfileName.HasFlag(BluetoothProfileName.HspAg);
            set
            {
                if (value)
                {
                    BluetoothProfileName |= BluetoothProfileName.HspAg;
                }
                else
                {
                    BluetoothProfileName &= ~BluetoothProfileName.HspAg;
                }
            }
        }

        public bool HspEnabled
        {
            get => BluetoothProfileName.HasFlag(BluetoothProfileName.Hsp);
            set
            {
                if (value)
                {
                    BluetoothProfileName |= BluetoothProfileName.Hsp;
                }
                else
                {
                    BluetoothProfileName &= ~BluetoothProfileName.Hsp;
                }
            }
        }

        /// <summary>
        /// The HDP sink and source flags, like the A2DP pair, have no link between them in this
        /// code.
        /// </summary>
        public bool HdpSinkEnabled
        {
            get => BluetoothProfileName.HasFlag(BluetoothProfileName.HdpSink);
            set
            {
                if (value)
                {
                    BluetoothProfileName |= BluetoothProfileName.HdpSink;
                }
                else
                {
                    BluetoothProfileName &= ~BluetoothProfileName.HdpSink;
                }
            }
        }

        public bool HdpSourceEnabled
        {
            get => BluetoothProfileName.HasFlag(BluetoothProfileName.HdpSource);
            set
            {
                if (value)
                {
                    BluetoothProfileName |= BluetoothProfileName.HdpSource;
                }
                else
                {
                    BluetoothProfileName &= ~BluetoothProfileName.HdpSource;
                }
            }
        }

        public bool PbapEnabled
        {
            get => BluetoothProfileName.HasFlag(BluetoothProfileName.Pbap);
            set
            {
                if (value)
                {
                    BluetoothProfileName |= BluetoothProfileName.Pbap;
                }
                else
                {
                    BluetoothProfileName &= ~BluetoothProfileName.Pbap;
                }
            }
        }

        public bool BgioEnabled
        {
            get => BluetoothProfileName.HasFlag(BluetoothProfileName.Bgio);
            set
            {
                if (value)
                {
                    BluetoothProfileName |= BluetoothProfileName.Bgio;
                }
                else
                {
                    BluetoothProfileName &= ~BluetoothProfileName.Bgio;
                }
            }
        }

        public bool OtaEnabled
        {
            get => BluetoothProfileName.HasFlag(BluetoothProfileName.Ota);
            set
            {
                if (value)
                {
                    BluetoothProfileName |= BluetoothProfileName.Ota;
                }
                else
                {
                    BluetoothProfileName &= ~BluetoothProfileName.Ota;
                }
            }
        }

        public bool MapEnabled
        {
            get => BluetoothProfileName.HasFlag(BluetoothProfileName.Map);
            set
            {
                if (value)
                {
                    BluetoothProfileName |= BluetoothProfileName.Map;
                }
                else
                {
                    BluetoothProfileName &= ~BluetoothProfileName.Map;
                }
            }
        }

        /// <summary>
        /// This flag is separate from the iAPAvailable mapping above; setting it changes only the
        /// profile-selection bit and leaves that entity as it is.
        /// </summary>
        public bool IAPEnabled
        {
            get => BluetoothProfileName.HasFlag(BluetoothProfileName.IAp);
            set
            {
                if (value)
                {
                    BluetoothProfileName |= BluetoothProfileName.IAp;
                }
                else
                {
                    BluetoothProfileName &= ~BluetoothProfileName.IAp;
                }
            }
        }

        #endregion

        /// <summary>
        /// Creates every mapping entity first and only then fills in their defaults. The default
        /// assignments reach each entity through its getter, so the entities must be stored before
        /// those lines run.
        /// </summary>
        public BluetoothData()
        {
            AVRCPSongTitle = new ReservedStringMappingEntityBaseSingle();
            AVRCPArtist = new ReservedStringMappingEntityBaseSingle();
            AVRCPAlbumTitle = new ReservedStringMappingEntityBaseSingle();
            AVRCPGenre = new ReservedStringMappingEntityBaseSingle();
            AVRCPTrackNumber = new VariableMappingEntityBaseSingle();
            AVRCPTotalTrackNumber = new VariableMappingEntityBaseSingle();
            AVRCPCurrentTrackLength = new VariableMappingEntityBaseSingle();
            AVRCPCurrentTrackPosition = new VariableMappingEntityBaseSingle();
            AVRCPEqualizer = new VariableMappingEntityBaseSingle();
            AVRCPRepeat = new VariableMappingEntityBaseSingle();
            AVRCPShuffle = new VariableMappingEntityBaseSingle();
            AVRCPScan = new VariableMappingEntityBaseSingle();
            AVRCPPlaybackStatus = new VariableMappingEntityBaseSingle();
            AVRCPCapabilitiesStatus = new VariableMappingEntityBaseSingle();
            HFPNetworkStatus = new VariableMappingEntityBaseSingle();
            HFPSignal = new VariableMappingEntityBaseSingle();
            HFPRoam = new VariableMappingEntityBaseSingle();
            HFPBatteryCharge = new VariableMappingEntityBaseSingle();
            HFPCallStatus = new VariableMappingEntityBaseSingle();
            HFPCallSetup = new VariableMappingEntityBaseSingle();
            HFPCallHeld = new VariableMappingEntityBaseSingle();
            iAPAvailable = new VariableMappingEntityBaseSingle();
            // The caller-id event entity gets CallerIDData as the default type of data its event
            // receives. This is set in the object initializer, before its event name and group are
            // assigned below.
            HFPCallerIDData = new EventMappingEntitySingle() { DefaultEventReceiveDataType = typeof(CallerIDData) };

            // Default reserved-string names use the same Bluetooth. prefix as the configuration
            // variables that the profile, interface and audio accessors look up.
            AVRCPSongTitle.DefaultReservedStringName = "Bluetooth.SongTitle";
            AVRCPArtist.DefaultReservedStringName = "Bluetooth.Artist";
            AVRCPAlbumTitle.DefaultReservedStringName = "Bluetooth.AlbumTitle";
            AVRCPGenre.DefaultReservedStringName = "Bluetooth.Genre";
            // Default variable names for the eighteen variable mappings, one for each entity
            // created above.
            AVRCPTrackNumber.DefaultVariableName = "Bluetooth.TrackNumber";
            AVRCPTotalTrackNumber.DefaultVariableName = "Bluetooth.TotalTrackNumber";
            AVRCPCurrentTrackLength.DefaultVariableName = "Bluetooth.CurrentTrackLength";
            AVRCPCurrentTrackPosition.DefaultVariableName = "Bluetooth.CurrentTrackPosition";
            AVRCPEqualizer.DefaultVariableName = "Bluetooth.Equalizer";
            AVRCPRepeat.DefaultVariableName = "Bluetooth.Repeat";
            AVRCPShuffle.DefaultVariableName = "Bluetooth.Shuffle";
            AVRCPScan.DefaultVariableName = "Bluetooth.Scan";
            AVRCPPlaybackStatus.DefaultVariableName = "Bluetooth.PlaybackStatus";
            AVRCPCapabilitiesStatus.DefaultVariableName = "Bluetooth.CapabilitiesStatus";
            // The hands-free defaults drop the HFP prefix that the properties carry; for example,
            // HFPSignal maps to Bluetooth.Signal and HFPCallHeld to Bluetooth.CallHeld.
            HFPNetworkStatus.DefaultVariableName = "Bluetooth.NetworkStatus";
            HFPSignal.DefaultVariableName = "Bluetooth.Signal";
            HFPRoam.DefaultVariableName = "Bluetooth.Roam";
            HFPBatteryCharge.DefaultVariableName = "Bluetooth.BatteryCharge";
            HFPCallStatus.DefaultVariableName = "Bluetooth.CallStatus";
            HFPCallSetup.DefaultVariableName = "Bluetooth.CallSetup";
            HFPCallHeld.DefaultVariableName = "Bluetooth.CallHeld";
            // The iAP default keeps the lower-case iAP spelling of the property name.
            iAPAvailable.DefaultVariableName = "Bluetooth.iAPAvailable";

            // The event name does not follow the property name: HFPCallerIDData defaults to
            // Bluetooth.ReceiveCallerIdData.
            HFPCallerIDData.DefaultEventName = "Bluetooth.ReceiveCallerIdData";

            // All 23 entities, whether reserved-string, variable or event mappings, share the one
            // group-name constant, so they are grouped under a single name.
            AVRCPSongTitle.DefaultGroupName = BluetoothGroupName;
            AVRCPArtist.DefaultGroupName = BluetoothGroupName;
            AVRCPAlbumTitle.DefaultGroupName = BluetoothGroupName;
            AVRCPGenre.DefaultGroupName = BluetoothGroupName;
            AVRCPTrackNumber.DefaultGroupName = BluetoothGroupName;
            AVRCPTotalTrackNumber.DefaultGroupName = BluetoothGroupName;
            AVRCPCurrentTrackLength.DefaultGroupName = BluetoothGroupName;
            AVRCPCurrentTrackPosition.DefaultGroupName = BluetoothGroupName;
            AVRCPEqualizer.DefaultGroupName = BluetoothGroupName;
            AVRCPRepeat.DefaultGroupName = BluetoothGroupName;
            AVRCPShuffle.DefaultGroupName = BluetoothGroupName;
            AVRCPScan.DefaultGroupName = BluetoothGroupName;
            AVRCPPlaybackStatus.DefaultGroupName = BluetoothGroupName;
            AVRCPCapabilitiesStatus.DefaultGroupName = BluetoothGroupName;
            HFPNetworkStatus.DefaultGroupName = BluetoothGroupName;
            HFPSignal.DefaultGroupName = BluetoothGroupName;
            HFPRoam.DefaultGroupName = BluetoothGroupName;
            HFPBatteryCharge.DefaultGroupName = BluetoothGroupName;
            HFPCallStatus.DefaultGroupName = BluetoothGroupName;
            HFPCallSetup.DefaultGroupName = BluetoothGroupName;
            HFPCallHeld.DefaultGroupName = BluetoothGroupName;
            iAPAvailable.DefaultGroupName = BluetoothGroupName;
            // The event mapping receives its group last, after the twenty-two reserved-string and
            // variable entities.
            HFPCallerIDData.DefaultGroupName = BluetoothGroupName;

        }
    }
}
