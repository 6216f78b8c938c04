/*
 * Named reset levels use even codes from 0 to 62. Zero is 0, the plus levels rise to Plus100 at
 * 30, and the minus levels run from Minus100 at 32 to Minus06p25 at 62. Disabled is declared first
 * but is 63, so the default value is Zero, not Disabled.
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum PdmPowerOnResetValue
    {
        Disabled = 63,
        Zero = 0,
        Plus06p25 = 2,
        Plus12p50 = 4,
        Plus18p75 = 6,
        Plus25p00 = 8,
        Plus31p25 = 10,
        Plus37p50 = 12,
        Plus43p75 = 14,
        Plus50p00 = 16,
        Plus56p25 = 18,
        Plus62p50 = 20,
        Plus68p75 = 22,
        Plus75p00 = 24,
        Plus81p25 = 26,
        Plus87p50 = 28,
        Plus100 = 30,
        Minus100 = 32,
        Minus93p75 = 34,
        Minus87p50 = 36,
        Minus81p25 = 38,
        Minus75p00 = 40,
        Minus68p75 = 42,
        Minus62p50 = 44,
        Minus56p25 = 46,
        Minus50p00 = 48,
        Minus43p75 = 50,
        Minus37p50 = 52,
        Minus31p25 = 54,
        Minus25p00 = 56,
        Minus18p75 = 58,
        Minus12p50 = 60,
        Minus06p25 = 62,
    }
}
