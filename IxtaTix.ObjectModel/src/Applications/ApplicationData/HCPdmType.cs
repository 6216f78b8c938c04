/*
 * Distinguishes the 12 V and 24 V variants, valued 0 and 1.
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum HCPdmType
    {
        HCPDM12V,
        HCPDM24V,
    }
}
