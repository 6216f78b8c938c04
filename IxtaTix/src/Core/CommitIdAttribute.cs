/*
 * Assembly-level attribute that records a single commit identifier string, readable afterward
 * through CommitId.
 */
using System;

namespace IxtaTix.Core
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
	sealed class CommitIdAttribute : Attribute
	{
        public String CommitId { get; private set; }
        public CommitIdAttribute(String commitId) { this.CommitId = commitId; }
    }    
}
