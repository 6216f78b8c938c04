using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Properties;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    /// <summary>
    /// The Sauer Danfoss Communication Settings Object
    /// </summary>
    public class KvaserCommunicationSettings
	{
        /// <summary>
        /// Available channel numbers, filled by the Kvaser conduit editor; both key and value are
        /// the channel number as text.
        /// </summary>
        public ConfigListItemCollection ChannelNumbers { get; set; }

		/// <summary>
		/// The channel number the manager will use to communicate on the Sauer Danfoss bus
		/// </summary>
		public string ChannelNumber
        {
		    // Backed by the user settings, so every set writes the settings file at once.
		    get { return Settings.Default.KvaserConduitSettings[0]; }
		    set
            { 
		        Settings.Default.KvaserConduitSettings[0] = value;
		        Settings.Default.Save();
            } 
        }

		/// <summary>
		/// When the channel numbers collection is empty an error message is returned
		/// </summary>
		public string ErrorMessage
        {
            get
            {
                if (ChannelNumbers.Count == 0)
                {
                    return "No Sauer Danfoss CAN interface detected.";
                }

                // An unknown saved channel is reset to "0" as a side effect of reading this
                // property, so the message always names "0".
                if (ChannelNumbers.Count != 0 && !ChannelNumbers.Contains(ChannelNumber))
                {
                    ChannelNumber = "0";
                    return string.Format("Configuration Sauer Danfoss Channel Number '{0}' not detected.", ChannelNumber);
                }

                return string.Empty;
            }
        }

		/// <summary>
		/// Basic constructor
		/// </summary>
		public KvaserCommunicationSettings()
		{
			ChannelNumbers = new ConfigListItemCollection();
            if (string.IsNullOrEmpty(ChannelNumber))
            {
                ChannelNumber = "0";
            }
        }
	}
}
