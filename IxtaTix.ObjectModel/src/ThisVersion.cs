/*
 * Carries a branch name, a NamedVersion and a full semantic version string.
 */
namespace IxtaTix.ObjectModel
{
    public class ThisVersion
    {
        public string BranchName { get; set; }
        public NamedVersion Version { get; set; }
        public string FullSemVersion { get; set; }
    }
}
