/*
 * Defines the video hardware application. It names one user interface panel type, registers an
 * action that selects a video input, and registers an ignition status variable limited to the M2
 * hardware list. GetActionList builds the input choices for that action from the current
 * hardware's decoder and camera counts. Initialize replaces empty application data with a
 * RearViewCameraSetup before base initialisation runs.
 */
using System;
using System.Collections.Generic;
using IxtaTix.ObjectModel.Applications.ApplicationData;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
	public class VideoApplication : HardwareApplication
	{
		public override List<Type> UserInterfaceTypes
		{
			get
			{
				// The panel type is resolved by assembly-qualified name at runtime. Type.GetType
				// returns null when that type cannot be found.
				return 
				[
                    Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.RearViewCameraPanel, IxtaTix.WindowsClient"),
                ];
			}
		}

		public VideoApplication() : base(ApplicationTypes.VideoApp, "Video Application")
		{
			// The action's data type "VideoInputIDs" is the key that GetActionList checks for
			// below.
			Actions.Add(new HardwareAction("SelectVideoInput", "VideoInputIDs", "") { ActionDataHelpText = "Select the Video Input to display." });
            Variables.Add("ignitionstatus", new HardwareVariable("System.IgnitionStatus", 0d, true, "raw") { IncludedHardware = HardwareApplication.M2HardwareList });
        }

        public override ConfigListItemCollection GetActionList(string actionDataType)		
        {
            if (actionDataType == "VideoInputIDs")
            {
                ConfigListItemCollection list = new ConfigListItemCollection();
                // If the hardware reports zero decoders or zero cameras, the list is returned
                // empty.
                for (int i = 1; i <= ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.NumberOfCameraDecoders; i++)
                {
                    for (int j = 1; j <= ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.NumberOfCameras; j++)
                    {
                        // Each decoder adds 100 to the value, so decoder 1 input 1 is 1 and
                        // decoder 2 input 3 is 103. Values stay distinct while NumberOfCameras is
                        // at most 100.
                        list.Add($"Decoder {i}-Input {j}", $"Decoder_{i}_Input_{j}", $"{j + (i - 1) * 100}", j + (i - 1) * 100);
                    }
                }
                return list;
            }
            else
                return base.GetActionList(actionDataType);
        }
                            /// <summary>
                            /// The exact type check replaces only ApplicationDataEmpty itself, and
                            /// any other existing data is kept. The replacement happens before
                            /// base.Initialize so that the base sees the RearViewCameraSetup.
                            /// </summary>
                            protected override void Initialize(ApplicationInformation foundApp)
                            {
                                if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
                                {
                                    foundApp.ApplicationDataEntity = new RearViewCameraSetup();
                                }
                                base.Initialize(foundApp);
                            }
    }
}
