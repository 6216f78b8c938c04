/*
 * Holds a package name, application id and a module license list that defaults to empty.
 */
using LanbeTro.Core.DataTransferObjects;

namespace Ahsoka.Spark;

public class ProvisionDisplayRequest : IProvisionDisplayRequest
{
    public string? PackageName { get; set; }
    public Guid ApplicationId { get; set; }
    public List<ModuleLicense> Licenses { get; init; } = new();
}
