using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Programming
{
    /// <summary>
    /// A strongly typed message that can be receivied and sent be machine group applications.  Responses can
    /// be bound to specific event names within the configuration.
    /// </summary>
    public class ConfigurationEvent : ConfigurationEventBase
    {
		/// <summary>
		/// Plain message event, with no expression or transition behaviour beyond the base class.
		/// </summary>
		public static readonly EntityClass ConfigurationEventClass = new EntityClass("ConfigurationEvent");
	}
}
