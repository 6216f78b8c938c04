using System.Reflection;
using System.Text.Json.Nodes;

namespace Ahsoka.Utility;

/// <summary>
/// One upgrade step of a JSON file kind: <see cref="FileType"/> is the end of the file name it
/// applies to (e.g. "packageinfo.json"), <see cref="Version"/> the file version the step brings it to.
/// </summary>
public abstract class UpgradeMethod
{
    public string FileType { get; }
    public global::System.Version Version { get; }

    protected UpgradeMethod(string path, string version)
    {
        FileType = path;
        Version = new global::System.Version(version);
    }

    public abstract void UpgradeData(JsonNode document, Dictionary<string, object> context);
}

/// <summary>
/// Brings a JSON file up to date: every step for its kind whose version is newer than the file's
/// "version" runs, in ascending order (a file without a version gets every step).
/// </summary>
public static class UpgradeEngine
{
    private static List<UpgradeMethod> upgradeMethods;

    /// <summary>Reads the file at <paramref name="path"/> and returns its upgraded text.</summary>
    public static string ExecuteUpgrade(string path)
    {
        return ExecuteUpgrade(path, File.ReadAllText(path));
    }

    /// <summary>Upgrades <paramref name="data"/> as a file named <paramref name="fileType"/>.</summary>
    public static string ExecuteUpgrade(string fileType, string data)
    {
        var fileName = Path.GetFileName(fileType).ToLowerInvariant();
        var steps = GetUpgradeMethods().Where(x => fileName.EndsWith(x.FileType.ToLowerInvariant())).OrderBy(x => x.Version).ToList();
        if (steps.Count == 0)
            return data;

        var document = JsonNode.Parse(data);
        if (document is not JsonObject)
            return data;
        global::System.Version fileVersion = new global::System.Version(0, 0);
        var versionText = document["version"]?.ToString();
        if (!string.IsNullOrEmpty(versionText) && !global::System.Version.TryParse(versionText.Split('-', '+')[0], out fileVersion))
            fileVersion = new global::System.Version(0, 0);

        var context = new Dictionary<string, object> { { "FileName", fileType } };
        bool changed = false;
        foreach (var step in steps)
        {
            if (step.Version > fileVersion)
            {
                step.UpgradeData(document, context);
                changed = true;
            }
        }
        return changed ? document.ToJsonString() : data;
    }

    private static List<UpgradeMethod> GetUpgradeMethods()
    {
        if (upgradeMethods == null)
        {
            upgradeMethods = typeof(UpgradeMethod).Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(UpgradeMethod)) && !t.IsAbstract)
                .Select(t => (UpgradeMethod)Activator.CreateInstance(t, true))
                .ToList();
        }
        return upgradeMethods;
    }
}
