/*
 * Concrete event with its own entity class; ConfigurationEventBase looks up an owning state
 * machine only for this kind.
 */
using IxtaTix.ObjectModel.Properties;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Programming
{
	public class ConfigurationEventTransition : ConfigurationEventBase
	{
		public static readonly EntityClass ConfigurationEventTransitionClass = new EntityClass("ConfigurationEventTransition");
	}
}
