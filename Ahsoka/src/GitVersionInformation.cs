/*
 * Holds the build's version details as plain strings. The fields are public static and not
 * readonly, so any code that can reach this internal class can reassign them. Several values are
 * built from the others. SemVer "4.0.1-zzz-develop.55" is MajorMinorPatch plus
 * PreReleaseTagWithDash. LegacySemVerPadded and the NuGet forms pad PreReleaseNumber to four
 * digits, "0055".
 */
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
internal static class GitVersionInformation
{
    public static string Major = "4";
    public static string Minor = "0";
    public static string Patch = "1";
    public static string PreReleaseTag = "zzz-develop.55";
    public static string PreReleaseTagWithDash = "-zzz-develop.55";
    public static string PreReleaseLabel = "zzz-develop";
    public static string PreReleaseLabelWithDash = "-zzz-develop";
    public static string PreReleaseNumber = "55";
    public static string WeightedPreReleaseNumber = "20055";
    public static string BuildMetaData = "";
    public static string BuildMetaDataPadded = "";
    public static string FullBuildMetaData = "Branch.develop.Sha.69be6d1d3e8b9b814edd3d856b04b3e1c10e929e";
    public static string MajorMinorPatch = "4.0.1";
    /// <summary>
    /// FullSemVer holds the same value, because BuildMetaData is empty.
    /// </summary>
    public static string SemVer = "4.0.1-zzz-develop.55";
    public static string LegacySemVer = "4.0.1-zzz-develop55";
    public static string LegacySemVerPadded = "4.0.1-zzz-develop0055";
    /// <summary>
    /// The fourth component is WeightedPreReleaseNumber rather than PreReleaseNumber;
    /// AssemblySemFileVer matches it.
    /// </summary>
    public static string AssemblySemVer = "4.0.1.20055";
    public static string AssemblySemFileVer = "4.0.1.20055";
    public static string FullSemVer = "4.0.1-zzz-develop.55";
    /// <summary>
    /// This is SemVer, then "+", then FullBuildMetaData.
    /// </summary>
    public static string InformationalVersion = "4.0.1-zzz-develop.55+Branch.develop.Sha.69be6d1d3e8b9b814edd3d856b04b3e1c10e929e";
    public static string BranchName = "develop";
    public static string EscapedBranchName = "develop";
    public static string Sha = "69be6d1d3e8b9b814edd3d856b04b3e1c10e929e";
    public static string ShortSha = "69be6d1";
    public static string NuGetVersionV2 = "4.0.1-zzz-develop0055";
    public static string NuGetVersion = "4.0.1-zzz-develop0055";
    public static string NuGetPreReleaseTagV2 = "zzz-develop0055";
    public static string NuGetPreReleaseTag = "zzz-develop0055";
    public static string VersionSourceSha = "cff54e81b81501410daeae216bb3cac65d803c9a";
    /// <summary>
    /// CommitsSinceVersionSource matches PreReleaseNumber here, and the padded form pads it to four
    /// digits.
    /// </summary>
    public static string CommitsSinceVersionSource = "55";
    public static string CommitsSinceVersionSourcePadded = "0055";
    public static string UncommittedChanges = "0";
    public static string CommitDate = "2025-01-13";
}
