/*
 * Holds a fixed commit identifier as a constant and defines an attribute that stores one commit id
 * string on an assembly.
 */
using System;

// ReSharper disable InconsistentNaming

namespace IxtaTix.Core
{
    // ReSharper disable once UnusedType.Global
    internal class Commit
    {
        public const string Id = "e12d7e7";
    }

    /// <summary>
    /// Allowed once per assembly and not inherited.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = false)]
    internal sealed class CommitIdAttribute : Attribute
    {
        public CommitIdAttribute(string commitId) => CommitId = commitId;
        public string CommitId { get; private set; }
    }
}
