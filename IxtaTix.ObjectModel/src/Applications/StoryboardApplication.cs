/*
 * Defines the storyboard hardware application. The constructor restricts it to all-feature
 * installations unless the shared account client is authorized for storyboards. It also registers
 * touch-state variables and a reserved string. Verify swaps empty application data for a new
 * StoryboardData. Validate then finds the storyboard application in the programming configuration
 * by name and passes validation on to that StoryboardData, so the two methods depend on the same
 * data type.
 */
using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel.Applications.ApplicationData.Storyboard;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using LanbeTro.Core.Client;

namespace IxtaTix.ObjectModel.Applications
{
	public class StoryboardApplication : HardwareApplication
	{
		public override List<System.Type> UserInterfaceTypes
		{
			get
			{
				// The editor type is resolved by assembly-qualified name on every get. If that
				// assembly can't be loaded, Type.GetType returns null and the list holds one null
				// entry.
				return new List<System.Type> {
					System.Type.GetType("IxtaTix.ModernClient.Controls.Views.Applications.StoryboardAppEditor, IxtaTix.ModernClient.Controls")
				};
			}
		}

		public StoryboardApplication() : base(ApplicationTypes.Storyboard, $"Storyboard Application")
		{
			{
				var client = SparkAccountClient.SharedSparkClient;
				// The flag is the negation of authorization: an authorized client gives false, so
				// the application is offered in every installation.
				OnlyInAllInstallation = !client.IsAuthorizedForFeature("SupportsStoryboard");
			}

			// The dictionary keys are lowercase and number the first touch point as 1, while the
			// variable names leave it unnumbered, so lookups must use the key form.
			Variables.Add("touch.current.count", new HardwareVariable("Touch.Current.Count"));
			Variables.Add("touch.current.x1", new HardwareVariable("Touch.Current.X"));
			Variables.Add("touch.current.y1", new HardwareVariable("Touch.Current.Y"));
			Variables.Add("touch.current.x2", new HardwareVariable("Touch.Current.X2"));
			Variables.Add("touch.current.y2", new HardwareVariable("Touch.Current.Y2"));
			Variables.Add("touch.start.x1", new HardwareVariable("Touch.Start.X"));
			Variables.Add("touch.start.y1", new HardwareVariable("Touch.Start.Y"));
			Variables.Add("touch.start.x2", new HardwareVariable("Touch.Start.X2"));
			Variables.Add("touch.start.y2", new HardwareVariable("Touch.Start.Y2"));
			Variables.Add("touch.current.TouchID", new HardwareVariable("Touch.Current.TouchID"));

			ReservedStrings.Add("Storyboard.InitEventName", new HardwareReservedString("Storyboard.InitEventName"));
		}

		public override ApplicationInformation Verify(ConfigurationRoot configuration)
		{
			var app = base.Verify(configuration);
			// This uses an is test, so subclasses of ApplicationDataEmpty are replaced too.
			if (app.ApplicationDataEntity is ApplicationDataEmpty)
				app.ApplicationDataEntity = new StoryboardData();
			return app;
		}

		public override void Validate(ValidationItemCollection validationItems)
		{
			base.Validate(validationItems);
			// The application is matched by comparing its name to the enum's ToString text, not by
			// its application type.
			var storyboard = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.ApplicationName == ApplicationTypes.Storyboard.ToString()).ApplicationDataEntity as StoryboardData;
			storyboard.Validate(validationItems, null);
		}
	}
}
