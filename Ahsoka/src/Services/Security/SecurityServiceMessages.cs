namespace Ahsoka.Services.Security
{
    using global::System.ComponentModel;
    using global::System.Collections.Generic;

    using ProtoBuf;

    using Ahsoka.ServiceFramework;
    using Ahsoka.System;
    using Ahsoka.Installer;

    /// <summary>
    /// Message types and definitions for the Security Service, including registrations for messages and routes with proper direction.
    /// </summary>
    internal class SecurityServiceMessages : AhsokaMessagesBase
    {
        /// <summary>
        /// Initializes an instance of the SecurityServiceMessages class.
        /// </summary>
        public SecurityServiceMessages()
        {
            RegisterServiceRequest(SecurityMessageTypes.Ids.RequestToken, typeof(TokenRequestInfo), typeof(TokenRequestResponse), true, false, true);
            RegisterServiceNotification(SecurityMessageTypes.Ids.ChallengeReceived, typeof(ChallengeRequestInfo), true, false);
            RegisterServiceRequest(SecurityMessageTypes.Ids.CompleteChallenge, typeof(ChallengeCompleteInfo), typeof(Token), true, false, true);
            RegisterServiceNotification(SecurityMessageTypes.Ids.AuthorizationComplete, typeof(Token), true, false);
        }

        /// <summary>
        /// Called to retrieve additional resources for various client types.
        /// </summary>
        protected override Dictionary<string, byte[]> OnGetAdditionalClientResources(ApplicationType type, bool includeImplementation)
        {
            var resources = base.OnGetAdditionalClientResources(type, true);
            resources.Add(@"Ahsoka.Proto\SecurityService.proto", Properties.Resources.SecurityService);
            return resources;
        }
    }
}
