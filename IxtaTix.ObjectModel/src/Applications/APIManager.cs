/*
 * Defines a generic hardware application that registers loop timing and status variables and a
 * reserved version string, and ensures its stored data entity is an APIManagerData before base
 * initialization runs.
 */
using IxtaTix.ObjectModel.Applications.ApplicationData;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications;

public class APIManager : HardwareApplication
{
	public APIManager() : base(ApplicationTypes.GenericApp, "API Manager")
	{
		ApplicationName = "APIManager";
		Variables.Add("10 ms Loop Execution Time", new HardwareVariable("10 ms Loop Execution Time", 0, false));
		Variables.Add("10 ms Loop Status", new HardwareVariable("10 ms Loop Status", 0, false));
		Variables.Add("100 ms Loop Execution Time", new HardwareVariable("100 ms Loop Execution Time", 0, false));
		Variables.Add("100 ms Loop Status", new HardwareVariable("100 ms Loop Status", 0, false));
		ReservedStrings.Add("APIManager.Version", new HardwareReservedString("APIManager Version", 36));
	}

	/// <summary>
	/// Initializes the Application
	/// </summary>
	protected override void Initialize(ApplicationInformation foundApp)
	{
		// The check compares exact types, so an instance of a subclass of APIManagerData is also
		// replaced; a null entity would throw here.
		if (foundApp.ApplicationDataEntity.GetType() != typeof(APIManagerData))
		{
			foundApp.ApplicationDataEntity = new APIManagerData();
		}
		base.Initialize(foundApp);
	}
}
