/*
 * Declares an assembly-level attribute that stores one commit identifier string, allowed at most
 * once per assembly and not inherited.
 */
using System;

namespace LanbeTro.Core
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    internal sealed class CommitIdAttribute : Attribute
    {
        public string CommitId { get; private set; }

        public CommitIdAttribute(string commitId)
        {
            CommitId = commitId;
        }
    }
}
