namespace Ahsoka.Utility;

/// <summary>The version of this build of Ahsoka (from GitVersionInformation).</summary>
public static class VersionUtility
{
    public static string GetAppVersionString()
    {
        return GitVersionInformation.SemVer;
    }

    public static global::System.Version GetAppVersion()
    {
        return new global::System.Version(GitVersionInformation.MajorMinorPatch);
    }
}
