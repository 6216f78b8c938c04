namespace IxtaTix.ObjectModel.Applications
{
    using System;
    using System.Collections;
    using System.Linq;
    using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.Programming;

    /// <summary>
    ///   The Key Data Entity
    /// </summary>
    public class KeyDataMultiButton : EventMappingEntityBase
    {
        /// <summary>
        ///   The key data class.
        /// </summary>
        public static readonly EntityClass KeyDataClass = new EntityClass("KeyDataMultiButton");

        /// <summary>
        ///   The Button press data property.
        /// </summary>
        public static readonly EntityProperty ButtonPressDataProperty = new EntityProperty(201, "ButtonPressData");

        /// <summary>
        /// The Maximum number of keys available.
        /// </summary>
        public int KeyCount
        {
            get
            {
                // This counts the keys in the current hardware definition, independently of the
                // sixteen button flags below.
                return ConfigurationService.CurrentConfiguration.HardwareDefinition.Keys.Count();
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether button 1 is part of the combination.
        /// </summary>
        public bool Button1
        {
            get
            {
                return this.ButtonPressData.HasFlag(MultiButtonKey.Button1);
            }

            set
            {
                // Sets or clears one flag and leaves the others unchanged.
                this.ButtonPressData = value ? this.ButtonPressData | MultiButtonKey.Button1 : this.ButtonPressData & ~MultiButtonKey.Button1;
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether button 2 is part of the combination.
        /// </summary>
        public bool Button2
        {
            get
            {
                return this.ButtonPressData.HasFlag(MultiButtonKey.Button2);
            }

            set
            {
                this.ButtonPressData = value ? this.ButtonPressData | MultiButtonKey.Button2 : this.ButtonPressData & ~MultiButtonKey.Button2;
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether button 3 is part of the combination.
        /// </summary>
        public bool Button3
        {
            get
            {
                return this.ButtonPressData.HasFlag(MultiButtonKey.Button3);
            }

            set
            {
                this.ButtonPressData = value ? this.ButtonPressData | MultiButtonKey.Button3 : this.ButtonPressData & ~MultiButtonKey.Button3;
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether button 4 is part of the combination.
        /// </summary>
        public bool Button4
        {
            get
            {
                return this.ButtonPressData.HasFlag(MultiButtonKey.Button4);
            }

            set
            {
                this.ButtonPressData = value ? this.ButtonPressData | MultiButtonKey.Button4 : this.ButtonPressData & ~MultiButtonKey.Button4;
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether button 5 is part of the combination.
        /// </summary>
        public bool Button5
        {
            get
            {
                return this.ButtonPressData.HasFlag(MultiButtonKey.Button5);
            }

            set
            {
                this.ButtonPressData = value ? this.ButtonPressData | MultiButtonKey.Button5 : this.ButtonPressData & ~MultiButtonKey.Button5;
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether button 6 is part of the combination.
        /// </summary>
        public bool Button6
        {
            get
            {
                return this.ButtonPressData.HasFlag(MultiButtonKey.Button6);
            }

            set
            {
                this.ButtonPressData = value ? this.ButtonPressData | MultiButtonKey.Button6 : this.ButtonPressData & ~MultiButtonKey.Button6;
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether button 7 is part of the combination.
        /// </summary>
        public bool Button7
        {
            get
            {
                return this.ButtonPressData.HasFlag(MultiButtonKey.Button7);
            }

            set
            {
                this.ButtonPressData = value ? this.ButtonPressData | MultiButtonKey.Button7 : this.ButtonPressData & ~MultiButtonKey.Button7;
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether button 8 is part of the combination.
        /// </summary>
        public bool Button8
        {
            get
            {
                return this.ButtonPressData.HasFlag(MultiButtonKey.Button8);
            }

            set
            {
                this.ButtonPressData = value ? this.ButtonPressData | MultiButtonKey.Button8 : this.ButtonPressData & ~MultiButtonKey.Button8;
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether button 9 is part of the combination.
        /// </summary>
        public bool Button9
        {
            get
            {
                return this.ButtonPressData.HasFlag(MultiButtonKey.Button9);
            }

            set
            {
                this.ButtonPressData = value ? this.ButtonPressData | MultiButtonKey.Button9 : this.ButtonPressData & ~MultiButtonKey.Button9;
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether button 10 is part of the combination.
        /// </summary>
        public bool Button10
        {
            get
            {
                return this.ButtonPressData.HasFlag(MultiButtonKey.Button10);
            }

            set
            {
                this.ButtonPressData = value ? this.ButtonPressData | MultiButtonKey.Button10 : this.ButtonPressData & ~MultiButtonKey.Button10;
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether button 11 is part of the combination.
        /// </summary>
        public bool Button11
        {
            get
            {
                return this.ButtonPressData.HasFlag(MultiButtonKey.Button11);
            }

            set
            {
                this.ButtonPressData = value ? this.ButtonPressData | MultiButtonKey.Button11 : this.ButtonPressData & ~MultiButtonKey.Button11;
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether button 12 is part of the combination.
        /// </summary>
        public bool Button12
        {
            get
            {
                return this.ButtonPressData.HasFlag(MultiButtonKey.Button12);
            }

            set
            {
                this.ButtonPressData = value ? this.ButtonPressData | MultiButtonKey.Button12 : this.ButtonPressData & ~MultiButtonKey.Button12;
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether button 13 is part of the combination.
        /// </summary>
        public bool Button13
        {
            get
            {
                return this.ButtonPressData.HasFlag(MultiButtonKey.Button13);
            }

            set
            {
                this.ButtonPressData = value ? this.ButtonPressData | MultiButtonKey.Button13 : this.ButtonPressData & ~MultiButtonKey.Button13;
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether button 14 is part of the combination.
        /// </summary>
        public bool Button14
        {
            get
            {
                return this.ButtonPressData.HasFlag(MultiButtonKey.Button14);
            }

            set
            {
                this.ButtonPressData = value ? this.ButtonPressData | MultiButtonKey.Button14 : this.ButtonPressData & ~MultiButtonKey.Button14;
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether button 15 is part of the combination.
        /// </summary>
        public bool Button15
        {
            get
            {
                return this.ButtonPressData.HasFlag(MultiButtonKey.Button15);
            }

            set
            {
                this.ButtonPressData = value ? this.ButtonPressData | MultiButtonKey.Button15 : this.ButtonPressData & ~MultiButtonKey.Button15;
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether button 16 is part of the combination.
        /// </summary>
        public bool Button16
        {
            get
            {
                return this.ButtonPressData.HasFlag(MultiButtonKey.Button16);
            }

            set
            {
                this.ButtonPressData = value ? this.ButtonPressData | MultiButtonKey.Button16 : this.ButtonPressData & ~MultiButtonKey.Button16;
            }
        }

        /// <summary>
        /// Gets the descriptive string listing the buttons set in the combination.
        /// </summary>
        public string ButtonPressDescription
        {
            get
            {
                // Example: buttons 1 and 3 give "Buttons ( 1,3 )". TrimEnd removes the trailing
                // comma, and with no buttons the result is "Buttons (  )".
                return "Buttons ( " +
                       ((this.Button1 ? "1," : string.Empty) +
                        (this.Button2 ? "2," : string.Empty) +
                        (this.Button3 ? "3," : string.Empty) +
                        (this.Button4 ? "4," : string.Empty) +
                        (this.Button5 ? "5," : string.Empty) +
                        (this.Button6 ? "6," : string.Empty) +
                        (this.Button7 ? "7," : string.Empty) +
                        (this.Button8 ? "8," : string.Empty) +
                        (this.Button9 ? "9," : string.Empty) +
                        (this.Button10 ? "10," : string.Empty) +
                        (this.Button11 ? "11," : string.Empty) +
                        (this.Button12 ? "12," : string.Empty) +
                        (this.Button13 ? "13," : string.Empty) +
                        (this.Button14 ? "14," : string.Empty) +
                        (this.Button15 ? "15," : string.Empty) +
                        (this.Button16 ? "16" : string.Empty)).TrimEnd(',') + " )";
            }
        }

        /// <summary>
        ///   Gets or sets the flags of the buttons in the combination.
        /// </summary>
        public MultiButtonKey ButtonPressData
        {
            // A flags value with one bit per button; bit 0 is Button1.
            get { return this.GetValue<MultiButtonKey>(ButtonPressDataProperty); }
            set { this.SetValue(ButtonPressDataProperty, value); }
        }

        /// <summary>
        /// Returns the integer value for the button combination.
        /// </summary>
        /// <returns>The value of the ButtonPressData as an integer.</returns>
        internal short GetHardwarePressData()
        {
            int pressData = 0;
            // The flags are placed in a bit array so that a 1-based key number can index bit
            // (number - 1).
            BitArray bits = new BitArray(new int[] { (int)this.ButtonPressData });

            foreach (var trigger in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Triggers)
            {
                // Trigger names are split on '.' and the second part is parsed as the key number;
                // a name without a dot, or with a non-numeric part, throws.
                int triggerKey = int.Parse(trigger.TriggerName.Split('.')[1]);
                // A key number of 0 or greater than 32 is out of range for the bit array and
                // throws.
                if (bits[triggerKey - 1])
                {
                    // The result is built from each trigger's hardware key code, not from the flag
                    // bits; for example, codes 0x01 and 0x04 for keys 1 and 3 give 0x05.
                    pressData |= trigger.TriggerKeyCode;
                }
            }

            // Only the low 16 bits are kept, so any key code above that range is lost.
            return (short)pressData;
        }
    }
}
