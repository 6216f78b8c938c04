/*
 * Distinguishes the PDM12V (0) and PDM24V (1) variants.
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum PdmType
    {
        PDM12V,
        PDM24V,
    }
}
