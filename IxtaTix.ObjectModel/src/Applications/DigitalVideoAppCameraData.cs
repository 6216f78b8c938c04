namespace IxtaTix.ObjectModel.Applications
{
    #region Using Directives
    using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.Programming;
    #endregion

    /// <summary>
    /// Camera data.
    /// </summary>
    public class DigitalVideoAppCameraData : ApplicationDataBase
    {

        #region Properties

        /// <summary>
        /// Gets or sets the IP Address of the camera.
        /// </summary>
        public string IPAddress
        {
            get
            {
                return GetValue<string>(IPAddressProperty);
            }
            set
            {
                SetValue(IPAddressProperty, value);
            }
        }

        /// <summary>
        /// Default constructor; inits properties.
        /// </summary>
        public DigitalVideoAppCameraData()
        {
            // IPAddress starts as an empty string. No address format is checked here, so any text
            // is accepted.
            this.IPAddress = "";
        }

        /// <summary>
        /// The camera data class.
        /// </summary>
        public static readonly EntityClass DigitalVideoAppCameraDataClass
            = new EntityClass(nameof(DigitalVideoAppCameraData));
        /// <summary>
        /// This property declares no limits or format, so the editor takes the address as free
        /// text.
        /// </summary>
        public static readonly EntityProperty IPAddressProperty = new EntityProperty(
            100,
             nameof(IPAddress))
        {
            DisplayOrdinal = 0,
            Label = "IP Address",
            Group = "Camera Data"
        };

        #endregion
    }
}
