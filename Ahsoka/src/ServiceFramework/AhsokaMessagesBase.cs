using Ahsoka.Installer;
using Ahsoka.Properties;
using Ahsoka.Utility;
using System;
using System.Collections.Generic;

namespace Ahsoka.ServiceFramework
{
    /// <summary>
    /// Message Meta Data that is associated with a Service/Client Message
    /// </summary>
    public class ServiceMessageInfo
    {
        /// <summary>
        /// If this message is a StdNotification (asynchronous call)
        /// </summary>
        public bool IsNotification;
        /// <summary>
        /// This message's token value
        /// </summary>
        public Enum TransportId;
        /// <summary>
        /// The type of C# object used to create the generated service request
        /// </summary>
        public Type RequestType { get; internal set; }
        /// <summary>
        /// The type of C# object used to create the generated service response
        /// </summary>
        public Type ReplyType { get; internal set; }
        /// <summary>
        /// Indicate if this message requires authentication to be serviced
        /// </summary>
        public bool RequiresSecurity { get; internal set; } = true;
        /// <summary>
        /// When true and IsNotification is true a method 'On&lt;TransportId&gt;' is written by hand finish the service see PlatformApplications for examples
        /// </summary>
        public bool AutoGenerateImplementation = true;
        /// <summary>
        /// Prevent the client stubs from including the generated client calls, or event stubs
        /// </summary>
        public bool HideInGeneratedClients;
    }

    /// <summary>
    /// A class that encapsulates a set of messages that a service can except and create or a client can use
    /// </summary>
    public abstract class AhsokaMessagesBase : IHasParameters, IHasEvents
    {
        /// <summary>
        /// The registered message information keyed by transport id
        /// </summary>
        internal Dictionary<int, ServiceMessageInfo> Info => info;

        /// <summary>
        /// Keyed by the integer value of the transport id, so ids from different enums with equal
        /// values collide.
        /// </summary>
        private readonly Dictionary<int, ServiceMessageInfo> info = new Dictionary<int, ServiceMessageInfo>();

        /// <summary>
        /// Constructor
        /// </summary>
        public AhsokaMessagesBase()
        {
            // Register Core Message and Notifications
            Info.Add(CoreTransportIds.InvalidToken.EnumToInt(), new ServiceMessageInfo { TransportId = CoreTransportIds.InvalidToken, RequestType = typeof(EmptyNotification), ReplyType = typeof(EmptyNotification), IsNotification = true, HideInGeneratedClients = true });
            // The four core ids are always present, so a service enum must not reuse their integer
            // values or its registration throws on the duplicate key.
            Info.Add(CoreTransportIds.RegisterClient.EnumToInt(), new ServiceMessageInfo { TransportId = CoreTransportIds.RegisterClient, RequestType = typeof(ClientRegistration), ReplyType = typeof(ClientRegistration), IsNotification = true, HideInGeneratedClients = true });
            Info.Add(CoreTransportIds.DeregisterClient.EnumToInt(), new ServiceMessageInfo { TransportId = CoreTransportIds.DeregisterClient, RequestType = typeof(ClientRegistration), ReplyType = typeof(ClientRegistration), IsNotification = true, HideInGeneratedClients = true });
            // Unlike the other core messages this one is registered as a request, not a
            // notification.
            Info.Add(CoreTransportIds.ServiceErrorThrown.EnumToInt(), new ServiceMessageInfo { TransportId = CoreTransportIds.ServiceErrorThrown, RequestType = typeof(ServiceErrorThrownResponse), ReplyType = typeof(ServiceErrorThrownResponse), IsNotification = false, HideInGeneratedClients = true });
        }
        /// <summary>
        /// Registers a Service Request and it's implementation
        /// </summary>
        /// <param name="transportId">The token Id for this interaction</param>
        /// <param name="requestType">The C# data type that will be used to create the request</param>
        /// <param name="replyType">The C# data type that will be used to create the response</param>
        /// <param name="generateImplementation">Indicate if this request should have an implement method generated for it</param>
        /// <param name="hideInGeneratedClients">If true the interaction will not be generated in client stub code</param>
        /// <param name="requireSecurity">Indicate if the message requires user authentication</param>
        protected void RegisterServiceRequest(Enum transportId, Type requestType, Type replyType, bool generateImplementation = true, bool hideInGeneratedClients = false, bool requireSecurity = true)
        {
            // Dictionary.Add throws ArgumentException when the same transport id is registered
            // twice.
            Info.Add(transportId.EnumToInt(), new ServiceMessageInfo
            {
                AutoGenerateImplementation = generateImplementation,
                HideInGeneratedClients = hideInGeneratedClients,
                TransportId = transportId,
                RequestType = requestType,
                ReplyType = replyType,
                RequiresSecurity = requireSecurity
            });
        }
        /// <summary>
        /// Registers a Service Notification and it's implementation
        /// </summary>
        /// <param name="transportId">The token Id for this interaction</param>
        /// <param name="notificationType">The C# data type that will be used to create the response</param>
        /// <param name="generateImplementation">Indicate if this notification should have an implement method generated for it</param>
        /// <param name="hideInGeneratedClients">If true the interaction will not be generated in client stub code</param>
        protected void RegisterServiceNotification(Enum transportId, Type notificationType, bool generateImplementation = true, bool hideInGeneratedClients = false)
        {
            // A notification uses one type for both request and reply and keeps the default
            // RequiresSecurity of true.
            Info.Add(transportId.EnumToInt(), new ServiceMessageInfo
            {
                AutoGenerateImplementation = generateImplementation,
                HideInGeneratedClients = hideInGeneratedClients,
                IsNotification = true,
                TransportId = transportId,
                RequestType = notificationType,
                ReplyType = notificationType
            });
        }
        /// <summary>
        /// Retrieves the message info associated for a token type
        /// </summary>
        /// <param name="transportType">The token type in question</param>
        /// <returns>The message info detail</returns>
        public ServiceMessageInfo GetMessageInfo(Enum transportType)
        {
            // Returns null for an unregistered id rather than throwing.
            Info.TryGetValue(transportType.EnumToInt(), out ServiceMessageInfo value);
            return value;
        }

        #region Service Parameters/Events, Client Resources and Interop
        /// <summary>
        /// Returns an override for the method GetAdditionalClientResources
        /// </summary>
        /// <param name="type">The type of application the request is being made for</param>
        /// <param name="includeImplementation">Indicates if the resources should include class implementations</param>
        /// <returns>A dictionary of .cs/.java,.fm,.fs.cmake,.fs.txt resources the need to be included for client operations</returns>
        public virtual Dictionary<string, byte[]> GetAdditionalClientResources(ApplicationType type, bool includeImplementation = true)
        {
            return OnGetAdditionalClientResources(type, includeImplementation);
        }
        /// <summary>
        /// Returns an override for the method GetInteropIncludes
        /// </summary>
        /// <param name="name">The service name</param>
        /// <param name="type">The type of application the request is being made for</param>
        /// <returns>Interop/C# include information</returns>
        public string GetInteropIncludes(string name, ApplicationType type) => OnGetInteropIncludes(name, type);
        /// <summary>
        /// Overridden to provide additional client resources 
        /// </summary>
        /// <param name="type">The type of application the request is being made for</param>
        /// <param name="includeImplementation">Indicates if the resources should include class implementations</param>
        /// <returns>A dictionary of .cs/.java,.fm,.fs.cmake,.fs.txt resources the need to be included for client operations</returns>
        protected virtual Dictionary<string, byte[]> OnGetAdditionalClientResources(ApplicationType type, bool includeImplementation = true)
        {
            // Keys use backslash separators; each call builds a new dictionary, so callers may add
            // to it freely.
            return new Dictionary<string, byte[]>
            {
                { $"Ahsoka.Proto\\Configuration.proto", Resources.Configuration },
                { $"Ahsoka.Proto\\Functions.cmake", Resources.Functions },
                { $"Ahsoka.Proto\\CMakeLists.txt", Resources.CMakeLists }
            };
        }
        /// <summary>
        /// Overridden to provide additional interoperation and and C# includes
        /// </summary>
        /// <param name="name">The service name</param>
        /// <param name="type">The type of application the request is being made for</param>
        /// <returns>Interop/C# include information</returns>
        protected virtual string OnGetInteropIncludes(string name, ApplicationType type)
        {
            return $"#include \"{name}.pb.h\"\n#include \"{name}Client.h\"\n";
        }

        /// <summary>
        /// Gets all the service parameters for this assembly
        /// </summary>
        /// <param name="info">The target OP information</param>
        /// <returns>A dictionary of service name, and parameter data</returns>
        public static Dictionary<string, SystemParameterData> GetAllSystemParameters(PackageInformation info = null)
        {
            var values = new Dictionary<string, SystemParameterData>();

            // Every discovered implementation is instantiated with no constructor arguments, so
            // each needs a usable parameterless constructor.
            foreach (var type in ClassLoader.GetItemsWithInterface(typeof(IHasParameters)))
            {
                var obj = ClassLoader.CreateType(type, null) as IHasParameters;
                var data = obj.GetParameters(info);

                if (data != null && data.Count > 0)
                {
                    // Later types with the same SystemName overwrite earlier ones; empty results
                    // are skipped.
                    values[data.SystemName] = data;
                }
            }

            return values;
        }
        /// <summary>
        /// Gets all the service parameters for an external IHasParameters Implementation
        /// </summary>
        /// <param name="info">The target OP information</param>
        /// <returns>A dictionary of service name, and parameter data</returns>
        SystemParameterData IHasParameters.GetParameters(PackageInformation info)
        {
            var values = new SystemParameterData();

            OnGetParameters(out string service, values, info);

            // Keys are assigned only when an override set a service name; the default leaves them
            // unassigned.
            if (service != string.Empty)
                values.AssignKeys(service);

            return values;
        }
        /// <summary>
        /// Overridden to add your own set of service parameters
        /// </summary>
        /// <param name="service">The service name output</param>
        /// <param name="values">The list of parameter data</param>
        /// <param name="packageInfo">The package information where the data will be deployed</param>
        protected virtual void OnGetParameters(out string service, List<ParameterData> values, PackageInformation packageInfo)
        {
            service = string.Empty;
        }
        /// <summary>
        /// Gets all the service events for all AhsokaMessageBase implementations
        /// </summary>
        /// <param name="info">The target OP information</param>
        /// <returns>A dictionary of service name, and event data</returns>
        public static Dictionary<string, SystemEventData> GetAllServiceEvents(PackageInformation info = null)
        {
            var values = new Dictionary<string, SystemEventData>();

            foreach (var type in ClassLoader.GetItemsWithInterface(typeof(IHasEvents)))
            {
                var obj = ClassLoader.CreateType(type, null) as IHasEvents;
                var data = obj.GetEvents(info);

                if (data != null && data.Count > 0)
                {
                    // Events are keyed by the service name, matching the parameter dictionary.
                    values[data.SystemName] = data;
                }
            }

            return values;
        }
        /// <summary>
        /// Gets all the service events from an external IHasEvents implementation
        /// </summary>
        /// <param name="info">The target OP information</param>
        /// <returns>A dictionary of service name, and event data</returns>
        SystemEventData IHasEvents.GetEvents(PackageInformation info)
        {
            var values = new SystemEventData();

            OnGetEvents(out string service, values, info);

            if (service != string.Empty)
                values.AssignKeys(service);

            return values;
        }
        /// <summary>
        /// Overridden to add your own set of service events
        /// </summary>
        /// <param name="service">The service name output</param>
        /// <param name="values">The list of event data</param>
        /// <param name="packageInfo">The package information where the data will be deployed</param>
        protected virtual void OnGetEvents(out string service, List<EventData> values, PackageInformation packageInfo)
        {
            service = string.Empty;
        }
        #endregion
    }
}
