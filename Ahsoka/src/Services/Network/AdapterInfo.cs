/*
 * Holds descriptive fields for one network adapter and lets them be filled one property at a time
 * by name. The properties are internal but marked with JsonProperty, so Json.NET still includes
 * them when reading or writing JSON.
 */
using Ahsoka.ServiceFramework;
using Ahsoka.System;
using Ahsoka.System.Hardware;
using Ahsoka.Utility;
using Mono.Unix;
using Mono.Unix.Native;
using Newtonsoft.Json;
using ProtoBuf;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Net.NetworkInformation;

namespace Ahsoka.Services.Network
{
    public class AdapterInfo : ICanDeserializeBase
    {
        [JsonProperty]
        internal string AdapterId { get; set; }
        [JsonProperty]
        internal string AdapterType { get; set; }
        [JsonProperty]
        internal string Module { get; set; }
        [JsonProperty]
        internal string Description { get; set; }
        /// <summary>
        /// Matching is exact and case-sensitive, so "AdapterId" does not match "adapterId"; a name
        /// outside the four cases is ignored without error.
        /// </summary>
        internal override void SetProperty(string propertyName, string value)
        {
            switch (propertyName)
            {
                case "adapterId":
                    AdapterId = value;
                    break;
                case "adapterType":
                    AdapterType = value;
                    break;
                case "module":
                    Module = value;
                    break;
                case "description":
                    Description = value;
                    break;
            }
        }
    }
}
