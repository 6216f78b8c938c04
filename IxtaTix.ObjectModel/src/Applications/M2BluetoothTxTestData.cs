using System;

using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
	/// <summary>
	/// The data class for the M2 Bluetooth transmit test
	/// </summary>
	public class M2BluetoothTxTestData : ApplicationDataBase
	{
        /// <summary>
        /// The object model clas information 
        /// </summary>
        public static readonly EntityClass M2BluetoothTxTestDataClass = new EntityClass( "M2BluetoothTxTestData" );

        /// <summary>
        /// The Bluetooth frequency property
        /// </summary>
        public static readonly EntityProperty FrequencyProperty = new EntityProperty( 100, "Frequency" )
        {
			DisplayOrdinal = 0, 
            Label = "Frequency (MHz)",
            Group = "Test Data",
            MinValue = 1000m,
            MaxValue = 3000m,
            HelpText = "Bluetooth Transmit Frequency in Megahertz"
        };

        /// <summary>
        /// The Bluetooth Power Property.
        /// </summary>
        public static readonly EntityProperty PowerProperty = new EntityProperty( 102, "Power" )
        {
			DisplayOrdinal = 0, 
            Label = "Power",
            Group = "Test Data",
            MinValue = 0m,
            MaxValue = 7m,
            HelpText = "Bluetooth Transmit Power Level (0-7)"
        };

        /// <summary>
        /// The Bluetooth Mode Property.
        /// </summary>
        public static readonly EntityProperty ModeProperty = new EntityProperty( 103, "Mode" )
        {
			DisplayOrdinal = 0, 
            Label = "Mode",
            Group = "Test Data",
            MinValue = 1000m,
            MaxValue = 3000m,
            HelpText = "Bluetooth Test Mode"
        };

        /// <summary>
        /// The Bluetooth ModulationType Property.
        /// </summary>
        public static readonly EntityProperty ModulationTypeProperty = new EntityProperty( 104, "ModulationType" )
        {
			DisplayOrdinal = 0, 
            Label = "ModulationType",
            Group = "Test Data",
            MinValue = 1000m,
            MaxValue = 3000m,
            HelpText = "Bluetooth ModulationType"
        };

        /// <summary>
        /// Gets or sets the Bluetooth frequency in MHz
        /// </summary>
        public int Frequency
        {
            // Values are kept in the property store keyed by FrequencyProperty, not in a field, so
            // the framework sees every change.
            get { return GetValue<int>( FrequencyProperty ); }
            set { SetValue( FrequencyProperty, value ); }
        }

        /// <summary>
        /// Gets or sets the Bluetooth power level
        /// </summary>
        public M2BluetoothTxTestPowerModes Power
        {
            // The stored value is read back as the enum type; the editor's drop-down stores the
            // enum values themselves, so a read returns one of the listed members.
            get { return GetValue<M2BluetoothTxTestPowerModes>( PowerProperty ); }
            set { SetValue( PowerProperty, value ); }
        }

        /// <summary>
        /// Gets or sets the Bluetooth mode
        /// </summary>
        public int Mode
        {
            get { return GetValue<int>( ModeProperty ); }
            set { SetValue( ModeProperty, value ); }
        }

        /// <summary>
        /// Gets or sets the Bluetooth ModulationType
        /// </summary>
        public int ModulationType
        {
            get { return GetValue<int>( ModulationTypeProperty ); }
            set { SetValue( ModulationTypeProperty, value ); }
        }

        /// <summary>
        /// The default constructor
        /// </summary>
        public M2BluetoothTxTestData()
		{
            // A freshly created test starts at 2440 MHz; Power, Mode and ModulationType keep
            // whatever default the property store gives them.
            Frequency = 2440;
		}

		/// <summary>
		/// called when an edit is added, used to update the state of the current instance
		/// after an edit is applied.
		/// </summary>
		/// <param name="info">
		/// A <see cref="PropertyEditInfo"/> instance that is to be applied
		/// to the activity instance.
		/// </param>
		/// <returns>
		/// A <see cref="bool"/> that is indicates true
		/// when the edit was made and false
		/// when it could not be made.
		/// </returns>
		protected override bool OnAddEditableProperty(PropertyEditInfo info)
		{
            // Only the Power property gets a drop-down here; Frequency, Mode and ModulationType
            // are edited as plain values through the base class.
            if( info.PropertyName == M2BluetoothTxTestData.PowerProperty.PropertyName )
            {
                ConfigListItemCollection powerModes = new ConfigListItemCollection();

                // Enum.GetValues lists every declared member in value order, so adding a member to
                // the enum adds it to the drop-down with no change here.
                foreach( object itr in Enum.GetValues( typeof(M2BluetoothTxTestPowerModes) ) )
                {
                    // The label is the member name and the stored value is the boxed enum member,
                    // so renaming a member changes what the user sees.
                    powerModes.Add( itr.ToString(), itr );
                }
                info.UpdateDropDownValues( powerModes );
            }

            // The base call always runs, after any drop-down values have been set, so its result
            // is what this method returns.
            return base.OnAddEditableProperty(info);
		}

    }
}
