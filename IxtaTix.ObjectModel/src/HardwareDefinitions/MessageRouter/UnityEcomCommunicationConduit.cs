/*
 * Carries Unity protocol messages over the ECOM conduit inherited from the base class, which
 * drives the actual transmit and receive. Connection checks temporarily point the address at 255
 * to send a discovery request. If the configured address did not answer, the check falls back to
 * the first responder and then reads that device's info into ConnectedConfigurationInfo. Outgoing
 * data is serialized in PrepareData and passed to SendMessageCore, which splits large object
 * updates and sends follow-up requests for multi-segment object replies. TranslateMessage turns
 * received frames into receipts, and the shared accumulator field joins multi-segment replies
 * between SendMessageCore and TranslateMessage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager;
using IxtaTix.ObjectModel.Unity.UnityData;
using IxtaTix.ObjectModel.Unity.UnityHeaders;
using UnityHeaders = IxtaTix.ObjectModel.Unity.UnityHeaders;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    [CLSCompliant(false)]
    public class UnityEcomCommunicationConduit : ECOMCommunicationConduit
    {
        #region Properties

        /// <summary>
        /// Gets the device address.
        /// </summary>
        public override string DeviceAddress
        {
            get
            {
                // Both the setting and the override go through Convert.ToByte, so any value
                // outside 0–255 throws, and the string is normalised: an override of "07" comes
                // back as "7".
                var address = Convert.ToByte(Properties.Settings.Default.ECOMConduitSettings[1]);
                if (OverrideAddress != string.Empty && OverrideAddress != null)
                    address = Convert.ToByte(OverrideAddress);
                return address.ToString();
            }
        }

        /// <summary>
        /// The setup property identifies the request/acknowledge groups
        /// that this conduit will isue requests/responses,
        /// </summary>
        public override byte SetupProperty
        {
            get
            {
                return 1;
            }
        }

        #endregion

        #region Constructors

        public UnityEcomCommunicationConduit()
        {
            ConnectedConfigurationInfo = new ConfigurationInfo { DeviceName = "Unknown", ConfigurationVersion = "0.0" };
            FilterPGN = 0xEFF9;
            DefaultTimeoutMilliseconds = 1000;                // Unity protocol has default of one second timeout
            // Only Unity and backup/restore are advertised for this conduit; software install,
            // remote view and remote diagnostics stay off.
            SupportsSoftwareInstall = SupportsRemoteView = SupportsRemoteDiagnostics = false;
            SupportsUnity = SupportsBackupRestore =true;
        }

        #endregion

        #region Core Operations

        /// <summary>
        /// Sets the is hardware connected.
        /// </summary>
        protected override void OnUpdateHardwareConnected()
        {
            try
            {
                bool found = false;
                var currentAddress = OverrideAddress;
                // Read before OverrideAddress is changed, so this is the configured or overridden
                // device address and not the discovery address.
                var configuredAddress = Convert.ToByte(DeviceAddress);

                // DeviceAddress returns OverrideAddress when it is set, so the discovery request
                // below goes out to address 255.
                OverrideAddress = "255";
                UnityDiscoveryResponse response;
                try
                {
                    response = SendMessage(new UnityDiscoveryRequest()) as UnityDiscoveryResponse;
                }
                finally
                {
                    // Restored in finally so a failed or throwing discovery never leaves the
                    // conduit pointed at 255.
                    OverrideAddress = currentAddress;
                }

                // The configured device counts as present if it is the primary responder or any of
                // the extra responders collected by TranslateMessage.
                if (configuredAddress == response.Address)
                    found = true;

                foreach (UnityDiscoveryResponse r in response.OtherResponses)
                    if (configuredAddress == r.Address)
                        found = true;

                OverrideAddress = currentAddress;
                // When the configured address did not answer, the first responder's address
                // replaces OverrideAddress. Device details are then read from the addressed unit.
                if (!found && response != null)
                    OverrideAddress = response.Address.ToString();
                if (response != null)
                {
                    var infoRequest = new UnityObjectRequest();
                    // Index 0 with the device-info type ID asks the addressed unit for its own
                    // description.
                    infoRequest.UnityTypeID = (short)UnityDeviceInfo.UnityDeviceInfoResponseClass.UnityTypeID;
                    infoRequest.Index = 0;

                    var infoResponse = SendMessage(infoRequest) as UnityObjectResponse;
                    var unityDeviceInfo = infoResponse.UnityEntity as UnityDeviceInfo;
                    var info = unityDeviceInfo.GetConfigurationInfo(response);

                    ConnectedConfigurationInfo.DeviceName = info.DeviceName;
                    ConnectedConfigurationInfo.ConfigurationVersion = info.ConfigurationVersion;
                    // The version strings are trimmed of trailing NUL characters, which are
                    // padding from the fixed-length fields.
                    ConnectedConfigurationInfo.AppVersion = info.AppVersion.TrimEnd(new[] { '\0' });
                    ConnectedConfigurationInfo.OSVersion = info.OSVersion.TrimEnd(new[] { '\0' });
                    ConnectedConfigurationInfo.LoaderVersion = info.LoaderVersion.TrimEnd(new[] { '\0' });
                    ConnectedConfigurationInfo.ScreenInfoData = info.ScreenInfoData;
                    ConnectedConfigurationInfo.UniqueIdentifier = info.UniqueIdentifier;
                }

                // Reaching this line marks the hardware connected whether or not device info was
                // read.
                HardwareConnected = true;
            }
            catch (DllNotFoundException)
            {
                // Each typed failure below leaves a readable reason in DeviceName, resets the
                // version to "0.0" and marks the hardware disconnected.
                ConnectedConfigurationInfo.DeviceName = "ECOM DLL not loaded";
                ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                HardwareConnected = false;
                return;
            }
            catch (InvalidOperationException ex)
            {
                ConnectedConfigurationInfo.DeviceName = ex.Message;
                ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                HardwareConnected = false;
                return;
            }
            catch (InvalidDataException ex)
            {
                ConnectedConfigurationInfo.DeviceName = ex.Message;
                ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                HardwareConnected = false;
                return;
            }
            catch (TimeoutException)
            {
                ConnectedConfigurationInfo.DeviceName = "Connection Timeout";
                ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                HardwareConnected = false;
                return;
            }
            catch
            {
                // Any other exception is reported as a format problem, yet HardwareConnected is
                // set to true, unlike every typed catch above.
                ConnectedConfigurationInfo.DeviceName = "Incompatible Document Format";
                ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                HardwareConnected = true;
                return;
            }
        }

        protected override void PrepareData(Message message, out IEntitySerializer serializer, out MemoryStream dataToTransmit)
        {
            // A new serializer is created for each message; the same instance is handed on to
            // SendMessageCore with the serialized stream.
            serializer = new UnitySerializer();
            dataToTransmit = serializer.SerializeEntity(message);
        }

        /// <summary>
        /// Shared between SendMessageCore, which asks for the combined result, and
        /// TranslateMessage, which feeds received object-query segments into it.
        /// </summary>
        UnitySerializer accumulator = new UnityHeaders.UnitySerializer();

        /// <summary>
        /// Transmit and receive (request/response)
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        protected override MessageReceipt SendMessageCore(Message message, IEntitySerializer serializer, MemoryStream dataToTransmit)
        {
            MessageReceipt response = null;

            // A fresh accumulator for each exchange keeps segments from an earlier exchange out of
            // this result.
            accumulator = new UnityHeaders.UnitySerializer();

            // the gauge & encore has a receive buffer of 1800 zero offset
            int maxMessageSize = 1785;

            // Only object update requests larger than 1785 bytes are split; each segment is sent
            // in turn and only the last segment's receipt is kept.
            if (dataToTransmit.Length > maxMessageSize
                    && message is UnityHeaders.UnityObjectUpdateRequest)
            {
                List<MemoryStream> segments = UnitySerializer.CreateSegmentedUpdate(dataToTransmit, maxMessageSize);
                foreach (MemoryStream segment in segments)
                    response = base.SendMessageCore(message, serializer, segment);
            }
            else response = base.SendMessageCore(message, serializer, dataToTransmit);

            if (response is UnityHeaders.UnityObjectResponse)
            {
                // Built from the first object reply and the original request bytes; an empty list
                // means the reply was complete.
                var segmentRequests = UnityHeaders.UnitySerializer.CreateSegmentObjectRequests(response as Unity.UnityHeaders.UnityObjectResponse, dataToTransmit);
                if (segmentRequests.Count > 0)
                {
                    foreach (var segmentRequest in segmentRequests)
                        response = base.SendMessageCore(message, serializer, segmentRequest);

                    // The follow-up replies were already gathered by TranslateMessage, so the
                    // joined result is returned rather than the last single receipt.
                    return accumulator.GetMultiSegmentResult();
                }
            }

            return response;
        }

        protected override MessageReceipt TranslateMessage(CANProcessContext context)
        {
            // First() throws if no frame was received; only the first frame decides how the whole
            // set is interpreted.
            var firstMessage = context.ReceiveMessages.Values.First();
            firstMessage.Position = 0;
            var type = (byte)firstMessage.ReadByte();
            // A leading object-query type ID marks a segment of a multi-segment reply, which goes
            // to the accumulator instead of being deserialized here.
            if (type == UnityObjectResponse.UnityObjectQueryResponseClass.UnityTypeID)
            {
                return accumulator.AccumulateMultiSegmentMessage(firstMessage);
            }
            else
            {
                var unitySerializer = new UnityHeaders.UnitySerializer();
                var response = unitySerializer.DeserializeEntity<UnityHeaders.UnityMessageReceipt>(firstMessage);

                // Every other received frame becomes an extra receipt, which is how discovery
                // collects more than one responder.
                response.OtherResponses = new List<UnityMessageReceipt>();
                foreach (var receiveMessage in context.ReceiveMessages.Values.Where(x => x != firstMessage))
                    response.OtherResponses.Add(unitySerializer.DeserializeEntity<UnityHeaders.UnityMessageReceipt>(receiveMessage));

                response.Status = MessageReceiptStatus.Success;
                return response;
            }
        }

        protected override string ExecuteStep(CANProcessContext context, int defaultTimeout)
        {
            // All work items are sent before any reply is read, so replies are matched by
            // VerifyWorkItem rather than one by one.
            Queue<EFFMessage> workItems = new Queue<EFFMessage>(context.GetWorkItems());

            foreach (var outgoing in workItems)
            {
                Transmit(outgoing, true);
            }

            while (!context.StateWorkComplete)
            {
                try
                {
                    var incoming = Receive(defaultTimeout);

                    // A frame the context rejects ends the step at once with the context's error
                    // text.
                    if (!context.VerifyWorkItem(incoming))
                        return context.ErrorText;
                }
                catch (TimeoutException)
                {
                    // The context decides whether silence is a failure; when it is not, the loop
                    // ends and the step reports no error.
                    if (context.TimeoutIsError)
                    {
                        context.ErrorText = "Timeout exception";
                        return context.ErrorText;
                    }

                    // break out and proceed to the outer loop iteration
                    break;
                }
            }

            // A null return means the step finished without an error.
            return null;
        }
        #endregion

        public override string ToString()
        {
            return "Unity ECOM Conduit";
        }
    }
}
