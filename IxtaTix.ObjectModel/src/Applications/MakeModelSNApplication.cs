/*
 * Defines the MMSN application, which exposes just two events, keyed excluded and included, for
 * model regeneration being inhibited or allowed, and adds nothing during configuration generation.
 */
using System.Collections.Generic;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace IxtaTix.ObjectModel.Applications
{
	public class MakeModelSNApplication : HardwareApplication
	{
		public MakeModelSNApplication() : base(ApplicationTypes.GenericApp, "MakeModelSN")
		{
			ApplicationName = "MMSN";
			Events.Add("excluded", new HardwareEvent("Model_Regen_Inhibited"));
			Events.Add("included", new HardwareEvent("Model_Regen_Allowed"));
		}

		protected override void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, string tarPath, List<FileDefinition> newList)
		{
			
		}
	}
}
