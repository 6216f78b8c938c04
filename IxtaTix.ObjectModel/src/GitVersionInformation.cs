/// <summary>
/// The object model's version, read by IxtaTixSparkService.GetVersion (the same form as Ahsoka's
/// GitVersionInformation); it matches the assembly version.
/// </summary>
internal static class GitVersionInformation
{
    public static string Major = "8";
    public static string Minor = "12";
    public static string Patch = "0";
    public static string WeightedPreReleaseNumber = "0";
    public static string EscapedBranchName = "main";
    public static string FullSemVer = "8.12.0";
}
