using Newtonsoft.Json;

using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp.Renderer;
using IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp.Renderer.Paint;
using IxtaTix.ObjectModel.BusinessLogic;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.DeviceInformation.SoftwareMetadata;
using IxtaTix.ObjectModel.DeviceInformation.SoftwareMetadata.Scriptables;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Renderer;

namespace IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp
{
}
