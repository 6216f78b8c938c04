/*
 * Generates C++ client sources for each configured service from its message definitions.
 * GenerateClients resets two static text buffers and selects each message type whose full name
 * contains a configured service name. For each selected type it writes a messages .hpp, a client
 * header and a client .cpp under inc/services, then copies extra resources and appends that
 * service's include and using lines to the buffers. After the loop, the combined buffers become
 * AhsokaServices.h. The per-service helpers rely on GenerateClients having reset the buffers
 * first.
 */
using Ahsoka.Installer;
using Ahsoka.Utility;
using System;
using System.Text;
using System.Text.RegularExpressions;
using Ahsoka.Properties;
using System.Linq;
using Ahsoka.System;
using System.IO;

namespace Ahsoka.ServiceFramework
{
  public class ClientCodeGenerator
  {
    /// <summary>
    /// These buffers collect the text of AhsokaServices.h across every service in one run;
    /// GenerateClients resets them and writes them out at the end.
    /// </summary>
    static string includes = "";
    static string usings = "";

    public static void GenerateClients(PackageInformation packageInfo, string pathToOutputFolder)
    {
      if (!Directory.Exists(pathToOutputFolder))
        Directory.CreateDirectory(pathToOutputFolder);

      AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "");
      includes = "#pragma once\n#include \"AhsokaRuntimeBuilder.h\"\n#include \"AhsokaConfiguration.h\"\n#include \"Services.pb.h\"\n";
      usings = "using namespace AhsokaServiceFramework;\n";

      Type[] messageTypes = ClassLoader.GetItemsWithInterface(typeof(AhsokaMessagesBase));

      // Matching is by substring, so a configured name selects any message type whose full name
      // contains it anywhere.
      foreach (var messageType in messageTypes)
        if (packageInfo.ServiceInfo.RuntimeConfiguration.Services.Any(x => messageType.FullName.Contains(x.ServiceName)))
        {
          // For example, CanServiceMessages gives CanService, which ProcessNameSpace then turns
          // into AhsokaCAN.
          string providerObject = messageType.Name.Replace("Messages", "");
          AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "Found Client / Messages to Generate Named " + providerObject);
          GenerateClientsForCPP(providerObject, ProcessNameSpace(providerObject), pathToOutputFolder, messageType);
        }

      // This is written after the loop so it holds every service's include and using lines; the
      // inc/services folder is created by GenerateMessages.
      File.WriteAllText(Path.Combine(pathToOutputFolder, "inc", "services", "AhsokaServices.h"), includes + usings);
    }

    static void GenerateClientsForCPP(string name, string nameSpace, string pathToOutput, Type messageType)
    {
      GenerateMessages(name, nameSpace, pathToOutput, messageType);
      GenerateClientHeaders(name, nameSpace, pathToOutput, messageType);
      GenerateClientImplementations(name, nameSpace, pathToOutput, messageType);
      GenerateAdditionalResources(name, pathToOutput, nameSpace, messageType);
    }

    private static void GenerateAdditionalResources(string name, string pathToOutput, string nameSpace, Type messageType)
    {
      var messageTypeClass = ClassLoader.CreateType(messageType) as AhsokaMessagesBase;
      var resources = messageTypeClass.GetAdditionalClientResources(ApplicationType.Cpp, true);

      foreach (var entry in resources)
      {
        // Resource keys are relative paths under the output folder (written with backslashes); missing
        // subfolders are created per entry.
        string path = Path.Combine(pathToOutput, entry.Key.Replace('\\', Path.DirectorySeparatorChar));
        string dir = Path.GetDirectoryName(path);
        if (!Directory.Exists(dir))
          Directory.CreateDirectory(dir);

        File.WriteAllBytes(path, entry.Value);
      }

      // Each service adds its own includes and namespace here, building up the text that
      // GenerateClients writes at the end.
      includes += messageTypeClass.GetInteropIncludes(name, ApplicationType.Cpp);
      usings += "using namespace " + nameSpace + ";\n";
    }

    private static void GenerateClientHeaders(string name, string nameSpace, string pathToOutput, Type messageType)
    {
      var messageTypeClass = ClassLoader.CreateType(messageType) as AhsokaMessagesBase;

      StringBuilder methods = new StringBuilder();
      StringBuilder notifications = new StringBuilder();

      // Only messages that are visible and marked for auto-generation become methods.
      // Notifications only become comment lines showing their transport id and payload type.
      foreach (var message in messageTypeClass.Info)
        if (!message.Value.HideInGeneratedClients && message.Value.AutoGenerateImplementation)
        {
          // The request type becomes the parameter and the reply type the return value.
          // EmptyNotification maps to void; any other reply becomes unique_ptr<Name>.
          string messageData = ProcessArgType(nameSpace, message.Value.RequestType, false);
          string messageDataRef = ProcessArgName(message.Value.RequestType);
          string requestData = ProcessArgType(nameSpace, message.Value.ReplyType, true);

          // A void request gives a method taking only the timeout, for example
          // unique_ptr<StatusReply> GetStatus(int timeoutInMs = INT_MAX). Otherwise the request is
          // passed by reference under its lower-camel name.
          if (message.Value.IsNotification)
          {
            string transportId = ProcessTransportID(message.Value.TransportId, message.Value.TransportId.GetType());
            notifications.AppendLine($"\t\t\t// TransportID: {transportId} MessageType: {requestData}");
          }
          else
            if (messageData == "void")
            methods.AppendFormat("\t\t\t{0} {1}(int timeoutInMs = INT_MAX);\r\n", requestData, message.Value.TransportId.ToString());
          else
            methods.AppendFormat("\t\t\t{0} {1}({2}& {3}, int timeoutInMs = INT_MAX);\r\n", requestData, message.Value.TransportId.ToString(), messageData, messageDataRef);
        }

      // DefaultTransportIdEnum becomes the service name without Service plus MessageTypes_Ids; for
      // example, CanService gives CanMessageTypes_Ids. This matches the prefix ProcessTransportID
      // builds for an Ids enum nested in CanMessageTypes.
      string classContents = Resources.CPPClientHeader
        .Replace("DefaultNameSpace", nameSpace)
        .Replace("DefaultService", name)
        .Replace("DefaultTransportIdEnum", name.Replace("Service", "") + "MessageTypes_Ids")
        .Replace("%SERVICE_METHODS%", methods.ToString())
        .Replace("%SERVICE_NOTIFICATIONS%", notifications.ToString());

      string outputPath = Path.Combine(pathToOutput, "inc", "services", name + "Client.h");
      // Header line endings are normalized to \n before writing.
      File.WriteAllText(outputPath, classContents.ReplaceLineEndings("\n"));
    }

    private static void GenerateClientImplementations(string name, string nameSpace, string pathToOutput, Type messageType)
    {
      var messageTypeClass = ClassLoader.CreateType(messageType) as AhsokaMessagesBase;

      StringBuilder methods = new StringBuilder();
      StringBuilder notifications = new StringBuilder();

      // Uses the same filter as the header so that declarations and definitions pair up one to
      // one.
      foreach (var message in messageTypeClass.Info)
        if (!message.Value.HideInGeneratedClients && message.Value.AutoGenerateImplementation)
        {
          string messageData = ProcessArgType(nameSpace, message.Value.RequestType, false);
          string messageDataRef = ProcessArgName(message.Value.RequestType);
          string requestData = ProcessArgType(nameSpace, message.Value.ReplyType, true);
          string transportId = ProcessTransportID(message.Value.TransportId, message.Value.TransportId.GetType());

          if (message.Value.IsNotification)
            notifications.AppendLine($"\t\t\t// TransportID: {transportId} MessageType: {requestData}");
          else
          {
            string parameters;

            if (messageData == "void")
            {
              // With no request, the call passes 0 in place of a request pointer.
              parameters = transportId + ", 0, timeoutInMs";
              methods.AppendFormat("\t{0} {1}Client::{2}(int timeoutInMs)\r\n", requestData, name, message.Value.TransportId.ToString());
            }
            else
            {
              // Lowering the first letter of the type name reproduces the parameter name from
              // ProcessArgName, so SetModeRequest becomes &setModeRequest.
              parameters = $"{transportId}, &{messageData.Substring(0, 1).ToLower()}{messageData.Substring(1)}, timeoutInMs";
              methods.AppendFormat("\t{0} {1}Client::{2}({3}& {4}, int timeoutInMs)\r\n", requestData, name, message.Value.TransportId.ToString(), messageData, messageDataRef);
            }

            methods.AppendFormat("\t{0}\r\n", "{");

            // A void reply calls SendMessageWithResponse without a type argument. Otherwise the
            // unique_ptr wrapper is stripped for the template argument, so unique_ptr<StatusReply>
            // gives SendMessageWithResponse<StatusReply>.
            if (requestData == "void")
              methods.AppendFormat("\t\tSendMessageWithResponse({1});\r\n", name, parameters);
            else
            {
              methods.AppendFormat("\t\treturn SendMessageWithResponse<{1}>({2});\r\n", name, requestData.Replace("unique_ptr<", "").Replace(">", ""), parameters);
            }

            methods.AppendFormat("\t{0}\r\n", "}\r\n");
          }
        }

      string classContents = Resources.CPPClientCode
        .Replace("DefaultNameSpace", nameSpace)
        .Replace("DefaultService", name)
        .Replace("DefaultTransportIdEnum", name.Replace("Service", "") + "MessageTypes_Ids")
        .Replace("%SERVICE_METHODS%", methods.ToString())
        .Replace("%SERVICE_NOTIFICATIONS%", notifications.ToString());

      string outputPath = Path.Combine(pathToOutput, "inc", "services", name + "Client.cpp");
      // The .cpp text is not normalized, so the \r\n line ends appended above stay in the file.
      File.WriteAllText(outputPath, classContents.ToString());
    }

    private static void GenerateMessages(string name, string nameSpace, string pathToOutput, Type messageType)
    {
      var messageTypeClass = ClassLoader.CreateType(messageType) as AhsokaMessagesBase;

      StringBuilder messageList = new StringBuilder();

      // Only the hide flag filters here, so messages left out of client methods because
      // AutoGenerateImplementation is off are still registered.
      foreach (var message in messageTypeClass.Info)
        if (!message.Value.HideInGeneratedClients)
        {
          string transportId = ProcessTransportID(message.Value.TransportId, message.Value.TransportId.GetType());
          string requestType = ProcessType(nameSpace, message.Value.RequestType);
          string replyType = ProcessType(nameSpace, message.Value.ReplyType);

          // Notifications register only their request type; requests register constructors for
          // both the request and the reply.
          if (message.Value.IsNotification)
            messageList.AppendFormat("\t\t\t\tRegisterServiceNotification({0}, CreateCTOR<{1}>());\r\n", transportId, requestType);
          else
            messageList.AppendFormat("\t\t\t\tRegisterServiceRequest({0}, CreateCTOR<{1}>(), CreateCTOR<{2}>());\r\n", transportId, requestType, replyType);
        }

      string classContents = Resources.CPPClientMessages
        .Replace("DefaultNameSpace", nameSpace)
        .Replace("DefaultServiceMessages", name + "Messages")
        .Replace("%REGISTER_SERVICE_MESSAGES%", messageList.ToString());

      // This creates inc/services, which every later writer for this and other services depends
      // on.
      string outputPath = Path.Combine(pathToOutput, "inc", "services");
      if (!Directory.Exists(outputPath))
        Directory.CreateDirectory(outputPath);

      outputPath = Path.Combine(outputPath, name + "Messages.hpp");
      File.WriteAllText(outputPath, classContents.ReplaceLineEndings("\n"));
    }

    /// <summary>
    /// Types are qualified with the service namespace, except EmptyNotification, which belongs to
    /// the framework namespace.
    /// </summary>
    private static string ProcessType(string nameSpace, Type type)
    {
      if (type == typeof(EmptyNotification))
        return "AhsokaServiceFramework::EmptyNotification";

      return nameSpace + "::" + type.Name;
    }

    /// <summary>
    /// Lowers only the first letter, so SetModeRequest becomes setModeRequest; an empty request
    /// yields void.
    /// </summary>
    private static string ProcessArgName(Type type)
    {
      if (type == typeof(EmptyNotification))
        return "void";

      return type.Name.Substring(0, 1).ToLower() + type.Name.Substring(1);
    }

    /// <summary>
    /// With isReturn, StatusReply becomes unique_ptr&lt;StatusReply&gt;; callers compare against
    /// the literal void to choose a method shape.
    /// </summary>
    private static string ProcessArgType(string nameSpace, Type type, bool isReturn)
    {
      if (type == typeof(EmptyNotification))
        return "void";

      if (isReturn)
        return "unique_ptr<" + type.Name + ">";

      return type.Name;
    }

    private static string ProcessTransportID(Enum transportId, Type type)
    {
      // An underscore is inserted before every capital except the first, and the result is
      // uppercased, so GetStatus gives GET_STATUS. Consecutive capitals split too, so IOState
      // gives I_O_STATE.
      string upperSnakeId = Regex.Replace(transportId.ToString(), "(?<=.)([A-Z])", "_$0", RegexOptions.Compiled).ToUpperInvariant();
      // Nested types use + in FullName; replacing it with _ and removing the namespace turns an
      // Ids enum inside CanMessageTypes into CanMessageTypes_Ids. The result is then
      // CanMessageTypes_Ids_GET_STATUS.
      string flatFullName = type.FullName.Replace("+", "_");
      string enumPrefix = flatFullName.Replace(type.Namespace + ".", "");

      return enumPrefix + "_" + upperSnakeId;
    }

    private static string ProcessNameSpace(string name)
    {
      // Every occurrence of Can is uppercased, not just a prefix, so CanService gives AhsokaCAN.
      return "Ahsoka" + name.Replace("Service", "").Replace("Can", "CAN");
    }

  }
}
