/*
 * Grants the listed test assemblies access to this assembly's internal types and members; the
 * empty class below adds no behavior.
 */
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ahsoka-System-tests")]
[assembly: InternalsVisibleTo("RuleEngine.Test")]
[assembly: InternalsVisibleTo("Ahsoka-Utility-Tests")]
[assembly: InternalsVisibleTo("Ahsoka.Services.v1-Tests")]
[assembly: InternalsVisibleTo("Ahsoka.Tests")]
[assembly: InternalsVisibleTo("Spark.Jobs.Tests")]

namespace Ahsoka;

internal class VisibleInternals
{
}
