/*
 * Lets a type expose a read-write MenuSecurity setting typed as MenuSecurityEnumeration.
 */
namespace IxtaTix.ObjectModel.GaugeInformation
{
    public interface IHasSecurity
    {
        MenuSecurityEnumeration MenuSecurity { get; set; }
    }
}
