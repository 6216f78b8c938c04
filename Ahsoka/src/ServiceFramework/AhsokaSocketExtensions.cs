/*
 * Converts 16-byte ids to Guid form; new Guid(byte[]) throws unless the array has exactly 16
 * bytes.
 */
namespace Ahsoka.ServiceFramework
{
    public static class AhsokaSocketExtensions
    {
        public static string ToGuidString(this byte[] bytes)
        {
            return ToGuid(bytes).ToString();
        }

        public static Guid ToGuid(this byte[] bytes)
        {
            return new Guid(bytes);
        }
    }
}
