/*
 * Defines the two mapping entities held in VectorCANData's collections. MappedVariableItem links a
 * CAN signal to a programming variable whose generated name is "VectorCAN." plus RawSignalName, in
 * the application's group. Its change notifications keep Name in step with SignalName or with the
 * owned variable's description. MappedStringItem wraps one reserved string mapping entity created
 * in its constructor and forwards its local properties to it. Setting RawSignalName on it also
 * renames the default reserved string.
 */
using System;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
    public class MappedVariableItem : VariableMappingEntityBase
    {
        public static readonly EntityClass VectorCANMappedVariableItemClass = new EntityClass(nameof(MappedVariableItem));

        /// <summary>
        /// Property ids for this class run from 200 to 208 and do not follow declaration order;
        /// RawSignalName, declared later, uses 202.
        /// </summary>
        public static readonly EntityProperty KeyProperty = new EntityProperty((ushort)200, nameof(Key));
        public int Key
        {
            get { return GetValue<int>(KeyProperty); }
            set { SetValue(KeyProperty, value); }
        }

        /// <summary>
        /// Only SignalName and RawSignalName pass serializer format flags here; the other
        /// properties use the constructor without them.
        /// </summary>
        public static readonly EntityProperty SignalNameProperty = new EntityProperty((ushort)201, nameof(SignalName), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public string SignalName
        {
            get { return GetValue<string>(SignalNameProperty); }
            set { SetValue(SignalNameProperty, value); }
        }

        public static readonly EntityProperty FactorProperty = new EntityProperty((ushort)203, nameof(Factor));
        public double Factor
        {
            get { return GetValue<double>(FactorProperty); }
            set { SetValue(FactorProperty, value); }
        }

        public static readonly EntityProperty OffsetProperty = new EntityProperty((ushort)204, nameof(Offset));
        public int Offset
        {
            get { return GetValue<int>(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }

        public static readonly EntityProperty RawSignalNameProperty = new EntityProperty((ushort)202, nameof(RawSignalName), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public string RawSignalName
        {
            get { return GetValue<string>(RawSignalNameProperty); }
            set { SetValue(RawSignalNameProperty, value); }
        }

        public static readonly EntityProperty MinimumProperty = new EntityProperty(205, nameof(Minimum));

        public double Minimum
        {
            get { return GetValue<double>(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public static readonly EntityProperty MaximumProperty = new EntityProperty((ushort)206, nameof(Maximum));

        public double Maximum
        {
            get { return GetValue<double>(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public static readonly EntityProperty CycleTimeProperty = new EntityProperty((ushort)207, nameof(CycleTime));
        public int CycleTime
        {
            get { return GetValue<int>(CycleTimeProperty); }
            set { SetValue(CycleTimeProperty, value); }
        }

        public static readonly EntityProperty MessageTypeProperty = new EntityProperty((ushort)208, nameof(MessageType));
        public int MessageType
        {
            get { return GetValue<int>(MessageTypeProperty); }
            set { SetValue(MessageTypeProperty, value); }
        }

        /// <summary>
        /// For example, RawSignalName "EngineSpeed" yields "VectorCAN.EngineSpeed". A null
        /// RawSignalName yields "VectorCAN." because concatenating null adds nothing.
        /// </summary>
        protected override string GenerateVariableName()
        {
            return "VectorCAN." + RawSignalName;
        }

        protected override string GenerateGroupName()
        {
            return VectorCANApplication.AppDescription;
        }

        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, Object reference = null)
        {
            // Base handling runs first on every change, even when the early return below skips
            // this class's own handling.
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);

			if (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration == null)
				return;

			// The property descriptors are static singletons, so reference identity is enough to
			// tell which property changed.
			if (ReferenceEquals(entityProperty, SignalNameProperty))
            {
                // The mapped name follows the signal name, and the group is reset to the
                // application description at the same time.
                Name = value.ToString();
                DefaultGroupName = VectorCANApplication.AppDescription;
            }
            else if (ReferenceEquals(entityProperty, OwnsVariableProperty))
            {
                // When ownership is switched on, Name becomes the description cut at its last
                // ".Local". For example, "Engine.Speed.Local" gives "Engine.Speed". The match is
                // case-sensitive, and a description without ".Local" leaves Name unchanged.
                if (OwnsVariable)
                {
                    if (VariableDescription.Contains(".Local"))
                        Name = VariableDescription.Substring(0, VariableDescription.LastIndexOf(".Local"));
                }
            }
        }
    }

    /// <summary>
    /// Property ids here run from 100 to 105, with MappedString at 100; they are declared on this
    /// class and are separate from MappedVariableItem's ids.
    /// </summary>
    public class MappedStringItem : EntityBase
    {
        public static readonly EntityClass VectorCANMappedStringItemClass = new EntityClass(nameof(MappedStringItem));

        public static readonly EntityProperty KeyProperty = new EntityProperty((ushort)101, nameof(Key));
        public int Key
        {
            get { return GetValue<int>(KeyProperty); }
            set { SetValue(KeyProperty, value); }
        }

        public static readonly EntityProperty SignalNameProperty = new EntityProperty((ushort)102, nameof(SignalName), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public string SignalName
        {
            get { return GetValue<string>(SignalNameProperty); }
            set { SetValue(SignalNameProperty, value); }
        }

        public static readonly EntityProperty RawSignalNameProperty = new EntityProperty((ushort)103, nameof(RawSignalName), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public string RawSignalName
        {
            get { return GetValue<string>(RawSignalNameProperty); }
            // Besides storing the value, the setter renames the wrapped mapping's default reserved
            // string, so "VIN" gives "VectorCAN.VIN". It relies on MappedString being non-null,
            // which the constructor ensures.
            set
            {
                SetValue(RawSignalNameProperty, value);
                MappedString.DefaultReservedStringName = "VectorCAN." + value;
            }
        }

        public static readonly EntityProperty CycleTimeProperty = new EntityProperty((ushort)104, nameof(CycleTime));
        public int CycleTime
        {
            get { return GetValue<int>(CycleTimeProperty); }
            set { SetValue(CycleTimeProperty, value); }
        }

        public static readonly EntityProperty MessageTypeProperty = new EntityProperty((ushort)105, nameof(MessageType));
        public int MessageType
        {
            get { return GetValue<int>(MessageTypeProperty); }
            set { SetValue(MessageTypeProperty, value); }
        }

        public static readonly ReservedStringMappingProperty MappedStringProperty = new ReservedStringMappingProperty((ushort)100, nameof(MappedString));

        public ReservedStringMappingEntityBaseSingle MappedString
        {
            get { return GetValue<ReservedStringMappingEntityBaseSingle>(MappedStringProperty); }
            set { SetValue(MappedStringProperty, value); }
        }

        #region Local Properties

		/// <summary>
		/// Name comes only from the wrapped mapping; values assigned to this setter are discarded.
		/// </summary>
		public string Name
        {
			get
			{ 
				return MappedString.Name; 
			}
            set
            {
            }
        }

		/// <summary>
		/// This property and the ones below read and write straight through to MappedString, so
		/// they need it to be non-null.
		/// </summary>
		public string MappedReservedString
		{
			get { return MappedString.MappedReservedString; }
			set
			{
                MappedString.MappedReservedString = value;
			}
		}

		public string ReservedStringDescription
		{
			get { return MappedString.ReservedStringDescription; }
			set
			{
				MappedString.ReservedStringDescription = value;
            }
		}

		public bool OwnsReservedString
		{
			get { return MappedString.OwnsReservedString; }
			set
			{
				MappedString.OwnsReservedString = value;
			}
		}

		#endregion

		/// <summary>
		/// The wrapped mapping starts without owning a reserved string and uses a placeholder
		/// default name until RawSignalName is set. Its default string length is 12.
		/// </summary>
		public MappedStringItem() : base() 
        {
            MappedString = new ReservedStringMappingEntityBaseSingle() { OwnsReservedString = false, 
                DefaultReservedStringName = "VectorCAN.ReservedString", 
                DefaultGroupName = VectorCANApplication.AppDescription,
                DefaultStringLength = 12
            };
        }

        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, Object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);

            if (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration == null)
                return;
        }
    }//end MappedStringItem
}
