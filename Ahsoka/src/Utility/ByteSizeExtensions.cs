namespace Ahsoka.Utility;

/// <summary>Readable sizes ("1.5 KB") for byte counts.</summary>
public static class ByteSizeExtensions
{
    public static string GetByteFormattedSize(this long byteCount)
    {
        return LanbeTro.Core.Framework.ByteSizes.BytesToString(byteCount);
    }
}
