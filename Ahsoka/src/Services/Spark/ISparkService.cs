using System;
using LanbeTro.Core;
using Ahsoka.ServiceFramework;
using ProtoBuf;

namespace Ahsoka.Services.Spark
{
    /// <summary>
    /// NoChanges at zero, so an absent field means leave the application as is.
    /// </summary>
    [ProtoContract]
    public enum AppChangesEnum
    {
        /// <summary>
        /// No changes to the application.
        /// </summary>
        [ProtoEnum(Name = "NO_CHANGES")]
        NoChanges = 0,

        /// <summary>
        /// Update to a new release version.
        /// </summary>
        [ProtoEnum(Name = "UPDATE_RELEASE")]
        UpdateRelease = 1,
    }

    /// <summary>
    /// Spark release track designation.
    /// Used when signing a license request to send to the cloud and is appended to the appref to pull the correct
    /// application version. Carries over to newly created licenses and association codes.
    /// </summary>
    [ProtoContract]
    public enum SparkTrack
    {
        /// <summary>
        /// Package in development and not to be distributed. Version 2.0.0-alpha.0
        /// </summary>
        [ProtoEnum(Name = "DEVELOPMENT")]
        Development = 0,

        /// <summary>
        /// Package in an alpha state, not released broadly. Version 2.0.0-alpha.1+
        /// </summary>
        [ProtoEnum(Name = "CANARY")]
        Canary = 1,

        /// <summary>
        /// pre-release package. Version 2.0.0-beta.1+
        /// </summary>
        [ProtoEnum(Name = "BETA")]
        Beta = 2,

        /// <summary>
        /// Package is at release candidate. Version 2.0.0+
        /// </summary>
        [ProtoEnum(Name = "RELEASE")]
        Release = 3,

        /// <summary>
        /// No Track
        /// </summary>
        [ProtoEnum(Name = "NO_TRACK")]
        NoTrack = 99
    }
} 
