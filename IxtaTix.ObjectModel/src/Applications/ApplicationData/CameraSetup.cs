/*
 * Holds the camera choice as application data. One descriptor, id 100, is read and written as a
 * CameraType through GetValue and SetValue.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public class CameraSetup : ApplicationDataBase
    {
        #region Camera class

        public static readonly EntityClass CameraClass = new EntityClass(nameof(CameraSetup));
        #endregion
        #region Entity properties

        public static readonly EntityProperty CameraSelectionProperty =
            new EntityProperty(100, "CameraSelection");

        #endregion

        #region Public properties

        /// <summary>
        /// Typed as CameraType, so GetValue is asked for that type rather than an int.
        /// </summary>
        public CameraType CameraSelection
        {
            get { return GetValue<CameraType>(CameraSelectionProperty); }
            set { SetValue(CameraSelectionProperty, value); }
        }
       
        #endregion
    }
}
