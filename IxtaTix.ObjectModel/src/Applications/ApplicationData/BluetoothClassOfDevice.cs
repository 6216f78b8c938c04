/*
 * Describes a Bluetooth class of device as three stored values: a service-class bit set, a major
 * device class and an integer minor class, all read and written through the entity base's property
 * store. The boolean service properties are views over single bits of the service-class value, and
 * the description and list properties turn the stored values into display text and choice lists.
 * The minor class only has a readable meaning for the Phone and AudioVideo major classes, so the
 * minor description and the minor list both branch on the current major class. A static helper
 * builds default lists of allowed classes for headset and non-headset use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ahsoka.Utility;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData;

/// <summary>
/// A Bluetooth class of device.
/// </summary>
public class BluetoothClassOfDevice : EntityBase
{
    /// <summary>
    /// Entity class name for this type, declared alongside the property keys below.
    /// </summary>
    public static readonly EntityClass BluetoothDeviceClass = new EntityClass("BluetoothClassOfDevice");

    /// <summary>
    /// Property keys with ids 200, 201 and 202; the accessors below use these keys for every read
    /// and write, so ids and names should stay stable.
    /// </summary>
    public static readonly EntityProperty ServiceClassProperty = new EntityProperty(200, "ServiceClass");
    public static readonly EntityProperty MajorDeviceClassProperty = new EntityProperty(201, "MajorDeviceClass");
    public static readonly EntityProperty MinorDeviceClassProperty = new EntityProperty(202, "MinorDeviceClass");

    public BluetoothMajorServiceClass ServiceClass
    {
        get { return GetValue<BluetoothMajorServiceClass>(ServiceClassProperty); }
        set { SetValue(ServiceClassProperty, value); }
    }

    public BluetoothMajorDeviceClass MajorDeviceClass
    {
        get { return GetValue<BluetoothMajorDeviceClass>(MajorDeviceClassProperty); }
        set { SetValue(MajorDeviceClassProperty, value); }
    }

    /// <summary>
    /// Kept as a plain int because its meaning depends on MajorDeviceClass, which decides the enum
    /// used to read it.
    /// </summary>
    public int MinorDeviceClass
    {
        get { return GetValue<int>(MinorDeviceClassProperty); }
        set { SetValue(MinorDeviceClassProperty, value); }
    }

    /// <summary>
    /// Each boolean service property reads one bit of ServiceClass and writes the whole value back.
    /// Setting true ORs the bit in, and setting false clears only that bit, so the other service
    /// bits are kept.
    /// </summary>
    public bool LimitedDiscoverableModeService
    {
        get { return ServiceClass.HasFlag(BluetoothMajorServiceClass.LimitedDiscoverableMode); }
        set
        {
            if (value)
                ServiceClass |= BluetoothMajorServiceClass.LimitedDiscoverableMode;
            else
                ServiceClass &= ~BluetoothMajorServiceClass.LimitedDiscoverableMode;
        }
    }

    public bool PositioningService
    {
        get { return ServiceClass.HasFlag(BluetoothMajorServiceClass.Positioning); }
        set
        {
            if (value)
                ServiceClass |= BluetoothMajorServiceClass.Positioning;
            else
                ServiceClass &= ~BluetoothMajorServiceClass.Positioning;
        }
    }

    public bool NetworkingService
    {
        get { return ServiceClass.HasFlag(BluetoothMajorServiceClass.Networking); }
        set
        {
            if (value)
                ServiceClass |= BluetoothMajorServiceClass.Networking;
            else
                ServiceClass &= ~BluetoothMajorServiceClass.Networking;
        }
    }

    public bool RenderingService
    {
        get { return ServiceClass.HasFlag(BluetoothMajorServiceClass.Rendering); }
        set
        {
            if (value)
                ServiceClass |= BluetoothMajorServiceClass.Rendering;
            else
                ServiceClass &= ~BluetoothMajorServiceClass.Rendering;
        }
    }

    public bool CapturingService
    {
        get { return ServiceClass.HasFlag(BluetoothMajorServiceClass.Capturing); }
        set
        {
            if (value)
                ServiceClass |= BluetoothMajorServiceClass.Capturing;
            else
                ServiceClass &= ~BluetoothMajorServiceClass.Capturing;
        }
    }

    public bool ObjectTransferService
    {
        get { return ServiceClass.HasFlag(BluetoothMajorServiceClass.ObjectTransfer); }
        set
        {
            if (value)
                ServiceClass |= BluetoothMajorServiceClass.ObjectTransfer;
            else
                ServiceClass &= ~BluetoothMajorServiceClass.ObjectTransfer;
        }
    }

    public bool AudioService
    {
        get { return ServiceClass.HasFlag(BluetoothMajorServiceClass.Audio); }
        set
        {
            if (value)
                ServiceClass |= BluetoothMajorServiceClass.Audio;
            else
                ServiceClass &= ~BluetoothMajorServiceClass.Audio;
        }
    }

    public bool TelephonyService
    {
        get { return ServiceClass.HasFlag(BluetoothMajorServiceClass.Telephony); }
        set
        {
            if (value)
                ServiceClass |= BluetoothMajorServiceClass.Telephony;
            else
                ServiceClass &= ~BluetoothMajorServiceClass.Telephony;
        }
    }

    public bool InformationService
    {
        get { return ServiceClass.HasFlag(BluetoothMajorServiceClass.Information); }
        set
        {
            if (value)
                ServiceClass |= BluetoothMajorServiceClass.Information;
            else
                ServiceClass &= ~BluetoothMajorServiceClass.Information;
        }
    }

    public string ServiceClassDescription
    {
        get
        {
            // No service bits set gives "(None)" instead of an empty string.
            if (ServiceClass == 0)
                return "(None)";
            else
            {
                StringBuilder b = new StringBuilder();
                // Walks every member of the service-class enum and collects the description of
                // each member whose bits are set, joined with ", ".
                foreach (BluetoothMajorServiceClass s
                    in Enum.GetValues(typeof(BluetoothMajorServiceClass)))
                {
                    if (ServiceClass.HasFlag(s))
                    {
                        b.Append($"{s.GetDescription()}, ");
                    }
                }

                // Drops the trailing ", " left by the loop, so "A, B, " becomes "A, B". If
                // ServiceClass is nonzero but matched no member, the builder stays empty and the
                // result is an empty string.
                if (b.Length >= 2)
                {
                    b.Remove(b.Length - 2, 2);
                }

                return b.ToString();
            }
        }
    }

    public string MajorClassDescription
    {
        get { return MajorDeviceClass.GetDescription(); }
    }

    public string MinorClassDescription
    {
        get
        {
            // The stored integer is cast to the enum that matches the major class; for any other
            // major class there is no enum, and a minor value of 5 is shown as "5".
            switch (MajorDeviceClass)
            {
                case BluetoothMajorDeviceClass.Phone:
                    return ((PhoneMinorDeviceClass)MinorDeviceClass).GetDescription();
                case BluetoothMajorDeviceClass.AudioVideo:
                    return ((AudioVideoMinorDeviceClass)MinorDeviceClass).GetDescription();
                default:
                    return MinorDeviceClass.ToString();
            }
        }
    }

    /// <summary>
    /// Builds description and value pairs for choosing a minor class; it reads MajorDeviceClass at
    /// call time, so set the major class before asking for this list.
    /// </summary>
    public ConfigListItemCollection MinorClassList
    {
        get
        {
            ConfigListItemCollection r = new ConfigListItemCollection();

            switch (MajorDeviceClass)
            {
                case BluetoothMajorDeviceClass.Phone:
                    foreach (PhoneMinorDeviceClass p
                        in Enum.GetValues(typeof(PhoneMinorDeviceClass)))
                    {
                        r.Add(p.GetDescription(), (int)p);
                    }

                    break;
                case BluetoothMajorDeviceClass.AudioVideo:
                    foreach (AudioVideoMinorDeviceClass p
                        in Enum.GetValues(typeof(AudioVideoMinorDeviceClass)))
                    {
                        r.Add(p.GetDescription(), (int)p);
                    }

                    break;
                // Major classes without a minor-class enum offer a single "None" entry with value
                // 0.
                default:
                    r.Add("None", 0);
                    break;
            }

            return r;
        }
    }

    /// <summary>
    /// Defaults for a new instance; object initializers run after this constructor and overwrite
    /// these values, as the factory below does.
    /// </summary>
    public BluetoothClassOfDevice()
    {
        ServiceClass = BluetoothMajorServiceClass.Audio;
        MajorDeviceClass = BluetoothMajorDeviceClass.AudioVideo;
        // Stored as a bare number, read through the AudioVideo minor enum because the major class
        // set above is AudioVideo.
        MinorDeviceClass = 8;
    }

    /// <summary>
    /// Returns new instances on each call, so callers may change them freely. Every entry has a
    /// service class of 0, so its ServiceClassDescription is "(None)" and all boolean service
    /// properties read false.
    /// </summary>
    public static List<BluetoothClassOfDevice> GetDefaultAllowedClassesOfDevice(bool isHeadset)
    {
        List<BluetoothClassOfDevice> r = new List<BluetoothClassOfDevice>();
        // Headset use gets three AudioVideo entries: wearable headset, headphones and portable
        // audio.
        if (isHeadset)
        {
            r.Add(new BluetoothClassOfDevice()
            {
                ServiceClass = (BluetoothMajorServiceClass)0,
                MajorDeviceClass = BluetoothMajorDeviceClass.AudioVideo,
                MinorDeviceClass = (int)AudioVideoMinorDeviceClass.WearableHeadsetDevice
            });
            r.Add(new BluetoothClassOfDevice()
            {
                ServiceClass = (BluetoothMajorServiceClass)0,
                MajorDeviceClass = BluetoothMajorDeviceClass.AudioVideo,
                MinorDeviceClass = (int)AudioVideoMinorDeviceClass.Headphones
            });
            r.Add(new BluetoothClassOfDevice()
            {
                ServiceClass = (BluetoothMajorServiceClass)0,
                MajorDeviceClass = BluetoothMajorDeviceClass.AudioVideo,
                MinorDeviceClass = (int)AudioVideoMinorDeviceClass.PortableAudio
            });
        }
        else
        {
            // Non-headset use gets two entries: a Phone smartphone and an AudioVideo hands-free
            // device.
            r.Add(new BluetoothClassOfDevice()
            {
                ServiceClass = (BluetoothMajorServiceClass)0,
                MajorDeviceClass = BluetoothMajorDeviceClass.Phone,
                MinorDeviceClass = (int)PhoneMinorDeviceClass.Smartphone
            });
            r.Add(new BluetoothClassOfDevice()
            {
                ServiceClass = (BluetoothMajorServiceClass)0,
                MajorDeviceClass = BluetoothMajorDeviceClass.AudioVideo,
                MinorDeviceClass = (int)AudioVideoMinorDeviceClass.HandsfreeDevice
            });
        }

        return r;
    }
}
