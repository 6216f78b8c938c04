/*
 * Defines the startup hardware application. The constructor registers two actions that carry no
 * data, four variables and a done event. Brightness starts at 100, and distance units and clock
 * format are each limited to two enumerated values. Initialize replaces an empty application data
 * entity with a new StartupData before the base initialization runs, so the base class always
 * works with startup-specific data.
 */
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
	internal class StartupApplication : HardwareApplication
	{
		/// <summary>
		/// Each of these names is used both as the key in Variables and as the variable's own name,
		/// so the two always match.
		/// </summary>
		public static readonly string LogoChoiceVariableName = "LogoChoice";
		public static readonly string DistanceUnitsVariableName = "Startup.DistanceUnits";
		public static readonly string BrightnessVariableName = "Startup.Brightness";
		public static readonly string ClockFormatVariableName = "Startup.ClockFormat";

		public StartupApplication() : base(ApplicationTypes.Startup, "Startup Manager")
		{
			Actions.Add(new HardwareAction("Save Startup Data", EMPTY_TYPE, "") { ActionDataHelpText = "Write the startup to the startup storage area." });
			Actions.Add(new HardwareAction("Stop Logo Early", EMPTY_TYPE, "") { ActionDataHelpText = "Stops a run-once logo as soon as the screen is ready." });

			Variables.Add(LogoChoiceVariableName, new HardwareVariable(LogoChoiceVariableName));
			// The brightness variable is the only one given a starting value here; the other
			// variables use the HardwareVariable default.
			Variables.Add(BrightnessVariableName, new HardwareVariable(BrightnessVariableName, 100d));
			var distanceUnits = new HardwareVariable(DistanceUnitsVariableName);
			distanceUnits.EnumerationValues.Add(0, "Miles");
			distanceUnits.EnumerationValues.Add(1, "Kilometers");
			Variables.Add(DistanceUnitsVariableName, distanceUnits);
			var clockFormat = new HardwareVariable(ClockFormatVariableName);
			clockFormat.EnumerationValues.Add(0, "12h");
			clockFormat.EnumerationValues.Add(1, "24h");
			Variables.Add(ClockFormatVariableName, clockFormat);

			Events.Add("Startup.Done", new HardwareEvent("Startup.Done"));
		}

		protected override void Initialize(ApplicationInformation foundApp)
		{
			// This check is placed first so a null argument fails before its ApplicationDataEntity
			// is read.
			Arg.ValidateNotNull(nameof(foundApp), foundApp);
			// This is an exact type comparison, not an is test, so only a plain
			// ApplicationDataEmpty is replaced and a subclass of it is left as it is.
			if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
				foundApp.ApplicationDataEntity = new StartupData();
			base.Initialize(foundApp);
		}
	}
}
