using System;
using System.Collections.Generic;
using LanbeTro.Core.DataTransferObjects;

namespace Ahsoka.Spark
{
    /// <summary>
    /// Read-only view of a provisioning request shown before licenses are flashed.
    /// </summary>
    public interface IProvisionDisplayRequest
    {
        /// <summary>
        /// Gets the package name for the displayed request.
        /// </summary>
        public string PackageName { get; }

        /// <summary>
        /// Gets the cloud application id for the displayed request.
        /// </summary>
        public Guid ApplicationId { get; }

        /// <summary>
        /// Gets the licenses to flash on the board.
        /// </summary>
        public List<ModuleLicense> Licenses { get; }
    }
}
