/*
 * TrailInfo is an entity that keeps eight values: an identifier, two times, four float bounds and
 * a description. None of them has a backing field. Each value is read and written through the
 * inherited GetValue and SetValue, keyed by a static EntityProperty descriptor. Each descriptor
 * pairs a numeric id with a name string that nameof takes from the matching C# property. Renaming
 * a property therefore also changes the name its descriptor carries.
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    #region Using Directives
    using IxtaTix.ObjectModel.Framework;
    #endregion

    /// <summary>
    /// Each getter and its setter must name the same descriptor field. If they named different
    /// ones, a value written through the setter would be read back from a different slot.
    /// </summary>
    public class TrailInfo : EntityBase
    {
        #region Properties

        /// <summary>
        /// The name string comes from nameof, so renaming TrailInfo also changes the name this
        /// EntityClass carries.
        /// </summary>
        public static readonly EntityClass TrailInfoClass
            = new EntityClass(nameof(TrailInfo));
        /// <summary>
        /// The UID is identified by numeric id 99. FixedSizeProperty is 32 here, against 128 for
        /// Description, which is the only other byte-array value in this class.
        /// </summary>
        public static readonly EntityProperty UIDProperty = new EntityProperty(
            99,
             nameof(UID))
        {
            DisplayOrdinal = 1,
            FixedSizeProperty = 32,
        };
        /// <summary>
        /// UID
        /// </summary>
        public byte[] UID
        {
            get
            {
                // The type argument is byte[], the same type the setter stores, so the read
                // matches the write.
                return this.GetValue<byte[]>(UIDProperty);
            }
            set
            {
                this.SetValue(UIDProperty, value);
            }
        }

        /// <summary>
        /// From here down, the ids run 101 to 107 in declaration order, and DisplayOrdinal rises by
        /// one at each step from 3 to 9. This class uses neither id 100 nor ordinal 2.
        /// </summary>
        public static readonly EntityProperty CreationTimeProperty = new EntityProperty(
            101,
             nameof(CreationTime))
        {
            DisplayOrdinal = 3
        };
        /// <summary>
        /// CreationTime
        /// </summary>
        public long CreationTime
        {
            get
            {
                return this.GetValue<long>(CreationTimeProperty);
            }
            set
            {
                this.SetValue(CreationTimeProperty, value);
            }
        }

        public static readonly EntityProperty ExpirationTimeProperty = new EntityProperty(
            102,
             nameof(ExpirationTime))
        {
            DisplayOrdinal = 4
        };
        /// <summary>
        /// ExpirationTime
        /// </summary>
        public long ExpirationTime
        {
            get
            {
                return this.GetValue<long>(ExpirationTimeProperty);
            }
            set
            {
                this.SetValue(ExpirationTimeProperty, value);
            }
        }

        /// <summary>
        /// The four bounds are separate floats. Nothing in this class relates one to another, so it
        /// imposes no ordering between northern and southern or eastern and western.
        /// </summary>
        public static readonly EntityProperty NorthernBoundProperty = new EntityProperty(
            103,
             nameof(NorthernBound))
        {
            DisplayOrdinal = 5
        };
        /// <summary>
        /// NorthernBound
        /// </summary>
        public float NorthernBound
        {
            get
            {
                return this.GetValue<float>(NorthernBoundProperty);
            }
            set
            {
                this.SetValue(NorthernBoundProperty, value);
            }
        }

        public static readonly EntityProperty SouthernBoundProperty = new EntityProperty(
            104,
             nameof(SouthernBound))
        {
            DisplayOrdinal = 6
        };
        /// <summary>
        /// SouthernBound
        /// </summary>
        public float SouthernBound
        {
            get
            {
                return this.GetValue<float>(SouthernBoundProperty);
            }
            set
            {
                this.SetValue(SouthernBoundProperty, value);
            }
        }

        public static readonly EntityProperty EasternBoundProperty = new EntityProperty(
            105,
             nameof(EasternBound))
        {
            DisplayOrdinal = 7
        };
        /// <summary>
        /// EasternBound
        /// </summary>
        public float EasternBound
        {
            get
            {
                return this.GetValue<float>(EasternBoundProperty);
            }
            set
            {
                this.SetValue(EasternBoundProperty, value);
            }
        }

        public static readonly EntityProperty WesternBoundProperty = new EntityProperty(
            106,
             nameof(WesternBound))
        {
            DisplayOrdinal = 8
        };
        /// <summary>
        /// WesternBound
        /// </summary>
        public float WesternBound
        {
            get
            {
                return this.GetValue<float>(WesternBoundProperty);
            }
            set
            {
                this.SetValue(WesternBoundProperty, value);
            }
        }

        /// <summary>
        /// Description is stored as raw bytes rather than a string, with FixedSizeProperty 128.
        /// This class does no text encoding of its own.
        /// </summary>
        public static readonly EntityProperty DescriptionProperty = new EntityProperty(
            107,
             nameof(Description))
        {
            DisplayOrdinal = 9,
            FixedSizeProperty = 128,
        };
        /// <summary>
        /// Description
        /// </summary>
        public byte[] Description
        {
            get
            {
                return this.GetValue<byte[]>(DescriptionProperty);
            }
            set
            {
                this.SetValue(DescriptionProperty, value);
            }
        }

        #endregion
    }
}
