using System.Collections.Concurrent;
using Ahsoka.System;
using ProtoBuf;
using Ahsoka.Utility;
using Ahsoka.Dispatch;
using Ahsoka.Services.Security;

namespace Ahsoka.ServiceFramework
{
  /// <summary>
  /// Client endpoint that sends requests to a service, waits for matching replies and raises
  /// notifications; it can start the service in-process when none is running.
  /// </summary>
  public abstract class AhsokaClientBase<TTransportIds> : AhsokaEndPoint<TTransportIds>, IAhsokaClientEndPoint, IDispatchSource where TTransportIds : Enum, new()
  {
    public class AhsokaNotificationArgs : NotificationEventArgs<TTransportIds>
    {
    }

    public event EventHandler<AhsokaNotificationArgs> NotificationReceived;

    /// <summary>
    /// Each add or remove wraps the handler in a new delegate with the same target and method as the
    /// caller's handler, and removal matches on that target and method.
    /// </summary>
    event EventHandler<EventArgs> IDispatchSource.HandleDispatchMessage
    {
      add { foreach (var d in value.GetInvocationList()) NotificationReceived += (EventHandler<AhsokaNotificationArgs>)Delegate.CreateDelegate(typeof(EventHandler<AhsokaNotificationArgs>), d.Target, d.Method); }
      remove { foreach (var d in value.GetInvocationList()) NotificationReceived -= (EventHandler<AhsokaNotificationArgs>)Delegate.CreateDelegate(typeof(EventHandler<AhsokaNotificationArgs>), d.Target, d.Method); }
    }

    private List<IClientEndPointBehavior<TTransportIds>> behaviors = new();
    /// <summary>
    /// Separate ids: clientId is returned by GetClientId, while registration messages carry
    /// notificationClientId.
    /// </summary>
    private byte[] clientId = Guid.NewGuid().ToByteArray();
    private byte[] notificationClientId = Guid.NewGuid().ToByteArray();
    private BlockingCollection<AhsokaClientMessage> responseObjects = new BlockingCollection<AhsokaClientMessage>();
    private int messageId = 0;
    private bool isConnected = false;
    private bool autoStartAllowed = true;
    private IAhsokaClientSocket socket;
    private IAhsokaServiceEndPoint autoStartService;
    private Token securityToken;

    protected AhsokaClientBase(ServiceConfiguration config, AhsokaMessagesBase messages, bool allowServiceAutoStart = true) : base(config, messages)
    {
      autoStartAllowed = allowServiceAutoStart;
    }

    /// <summary>
    /// Call this method to explicitly set the security token needed by the Service
    /// </summary>
    /// <param name="securityToken"></param>
    public void SetToken(Token securityToken)
    {
      this.securityToken = securityToken;
    }

    public byte[] GetClientId()
    {
      return clientId;
    }

    public byte[] GetNotificationId()
    {
      return notificationClientId;
    }

    /// <summary>
    /// Adds a new Behavior to this ClientEndPoint. Behaviors are run before the actual endpoint is run.
    /// </summary>
    /// <param name="behavior"></param>
    public void AddBehavior(IClientEndPointBehavior<TTransportIds> behavior)
    {
      behavior.Init(this, ServiceConfig);
      behaviors.Add(behavior);
    }

    public override void Start()
    {
      IAhsokaClientSocket socket = CreateDefaultSocket(ServiceConfig);
      Start(socket);
    }

    /// <summary>
    /// Call to Start this Client Endpoint with a custom socket.
    /// </summary>
    /// <param name="clientSocket"></param>
    public void Start(IAhsokaClientSocket clientSocket)
    {
      if (!IsStarted)
      {
        OnEndPointStarting();

        // A service already started in this runtime, or one auto-started here, is reached through
        // a LocalSocket instead of the given socket.
        this.socket = AutoStartServiceIfNeeded(clientSocket);
        socket.Connect(this);

        ((IAhsokaEndPoint)this).CurrentRuntime = AhsokaRuntime.Default;
        AhsokaRuntime.Default.AddEndPointInternal(this);

        // Set before registering because SendMessage calls Start when IsStarted is false, which
        // would recurse.
        isConnected = true;

        UpdateClientRegistration(CoreTransportIds.RegisterClient);

        OnEndPointStarted();
      }
    }

    void IAhsokaClientEndPoint.HandleNotification(AhsokaClientMessage message)
    {
      // Throws when the transport id has no entry in the message list; the caller gets the
      // exception.
      var transportId = message.Header.TransportId.IntToEnum<TTransportIds>();
      var messageInfo = ServiceMessageInfo.GetMessageInfo(transportId);

      if (messageInfo == null)
        throw new ApplicationException("Could not Find Matching Message Object in Message List for transport " + transportId);

      using (var requestData = new MemoryStream(message.MessageData))
      {
        AhsokaNotificationArgs notifyData = new AhsokaNotificationArgs()
        {
          TransportId = message.Header.TransportId.IntToEnum<TTransportIds>(),
          NotificationObject = Serializer.Deserialize(messageInfo.ReplyType, requestData)
        };


        //Run Behaviors
        foreach (var behavior in behaviors)
          behavior.OnNotificationMessageRecieved(notifyData.TransportId, notifyData.NotificationObject);

        //Notify
        OnReceiveNotification(notifyData);
        // A behavior or OnReceiveNotification override can clear ShouldRaiseEvent to suppress the
        // public event.
        if (notifyData.ShouldRaiseEvent)
          NotificationReceived?.Invoke(this, notifyData);
      }
    }

    void IAhsokaClientEndPoint.HandleResponse(AhsokaClientMessage message)
    {
      // Responses are only queued here and consumed by the thread waiting in
      // SendMessageWithResponse.
      responseObjects.Add(message);
    }

    /// <summary>
    /// Call to Send a Deferred Message to the connected Endpoint. Deferred messages do not require a response.
    /// </summary>
    /// <param name="transportId"></param>
    /// <param name="messageObject"></param>
    public void SendMessage(TTransportIds transportId, object messageObject = null)
    {
      if (!IsStarted)
        Start();

      AhsokaClientMessage requestMessage = CreateSocketMessage(transportId, messageObject);
      socket.SendMessage(requestMessage);
    }

    /// <summary>
    /// Call to send a Message and wait for a replay of the default type.
    /// </summary>
    /// <param name="transportId"></param>
    /// <param name="requestObject"></param>
    public void SendMessageWithResponse(TTransportIds transportId, object requestObject = null, int timeoutInMs = int.MaxValue)
    {
      SendMessageWithResponse<EmptyNotification>(transportId, requestObject, timeoutInMs);
    }
    protected virtual AhsokaClientMessage CreateSocketMessage(TTransportIds transportId, object requestObject)
    {
      // Null requests are sent as an EmptyNotification so the service always receives a
      // deserializable body.
      if (requestObject == null)
        requestObject = new EmptyNotification();

      using var requestData = new MemoryStream();
      Serializer.Serialize(requestData, requestObject);

      AhsokaClientMessage newRequest = new AhsokaClientMessage()
      {
        MessageData = requestData.ToArray(),
        Header = new AhsokaMessageHeader()
        {
          TransportId = transportId.EnumToInt<TTransportIds>(),
          ClientMessageId = messageId++,
          ServiceToken = securityToken?.ClientToken
        },
      };

      return newRequest;
    }

    /// <summary>
    /// Call to send a Message and wait for a response of the specific type.
    /// </summary>
    /// <param name="transportId"></param>
    /// <param name="requestObject"></param>
    public T SendMessageWithResponse<T>(TTransportIds transportId, object requestObject = null, int timeoutInMs = int.MaxValue) where T : class
    {
      if (!IsStarted)
        Start();

      if (requestObject == null)
        requestObject = new EmptyNotification();

      foreach (var behavior in behaviors)
        behavior.OnSendMessage(transportId, requestObject);

      AhsokaClientMessage newRequest = CreateSocketMessage(transportId, requestObject);
      socket.SendMessage(newRequest);

      // DateTime.Now plus int.MaxValue ms gives a deadline about 24.8 days away.
      DateTime timeoutTime = DateTime.Now.Add(TimeSpan.FromMilliseconds(timeoutInMs));
      AhsokaClientMessage response = null;
      // Responses queued after an earlier request timed out, which the id check rejects, keep the
      // loop waiting for its own reply.
      while (isConnected && timeoutTime > DateTime.Now && !IsValidResponse(newRequest, response))
      {
        //Get a Response
        TimeSpan timeoutSpan = timeoutTime - DateTime.Now;
        // Narrowed to int for TryTake; for the default timeout the span starts just under
        // int.MaxValue and stays in range.
        int timeoutMS = (int)timeoutSpan.TotalMilliseconds;

        responseObjects.TryTake(out response, timeoutMS);

        if (response != null)
        {
          // Negative transport ids are core framework messages; non-negative ones belong to this
          // service's enum.
          if (response.Header.TransportId >= 0)
          {
            // Both the transport id and the message id are compared here, so an earlier reply of
            // the same type is skipped.
            if (response.Header.TransportId == newRequest.Header.TransportId && response.Header.ClientMessageId == newRequest.Header.ClientMessageId)
            {
              //Deserialize Provider responses
              using var responseData = new MemoryStream(response.MessageData);
              return Serializer.Deserialize<T>(responseData);
            }
            else if (response.Header.TransportId != newRequest.Header.TransportId)
              //Else handle the client notification
              ((IAhsokaClientEndPoint)this).HandleNotification(response);
          }
          else
          {
            //Service Core Transport Message
            if (response.Header.TransportId == CoreTransportIds.ServiceErrorThrown.EnumToInt<CoreTransportIds>())
            {
              using var responseData = new MemoryStream(response.MessageData);
              var error = Serializer.Deserialize<ServiceErrorThrownResponse>(responseData);
              throw new global::System.Security.SecurityException("The Service " + error.ServiceName + " returned an error. " + error.ErrorInformation);
            }
            else
            if (response.Header.TransportId == CoreTransportIds.InvalidToken.EnumToInt<CoreTransportIds>())
            {
              throw new global::System.Security.SecurityException("The Service returned an InvalidToken Message. This usually indicates that this security enabled endpoint was not unlocked with a valid token");
            }
          }
        }
      }

      // Returns null on timeout, on disconnect, and for a core message other than an error or
      // invalid token.
      return null;
    }

    /// <summary>
    /// This Method is used when the endpoint needs to be configured differently after starting.
    /// This method will restart the endpoint with the new configuration.
    /// </summary>
    /// <param name="config"></param>
    public void UpdateConfiguration(ServiceConfiguration config)
    {
      bool isStarted = IsStarted;

      if (isStarted)
        socket.Disconnect();

      // The socket is reconnected, but it is not recreated, so a changed socket type takes effect
      // only on the next Start.
      this.ServiceConfig = config;

      if (isStarted)
        socket.Connect(this);
    }

    /// <summary>
    /// Call to Stop this Client EndPoint.
    /// You Shouldn't need to call Stop Manually unless
    /// you are receiving notifications.
    /// </summary>
    public override void Stop()
    {
      if (IsStarted)
      {
        // Deregisters before disconnecting, since the message needs the open socket.
        UpdateClientRegistration(CoreTransportIds.DeregisterClient);

        socket.Disconnect();
        AhsokaRuntime.Default.RemoveEndPointInternal(this);

        if (autoStartService != null)
          autoStartService.Stop();
        autoStartService = null;

        OnEndPointStopped();

        // Cleared last, so IsStarted stays true while the stop steps run.
        isConnected = false;
      }
    }

    protected IAhsokaClientSocket AutoStartServiceIfNeeded(IAhsokaClientSocket clientSocket)
    {
      var currentService = AhsokaRuntime.Default.GetService(ServiceConfig.ServiceName, ServiceConfig.DataChannel);
      if (currentService != null && currentService.IsStarted)
      {
        LocalSocket localSocket = new LocalSocket();
        localSocket.Connect(currentService);
        currentService.AddLocalSocket(localSocket);
        return localSocket;
      }
      else
      {
        // Only one auto-started service per client; it is stopped again in Stop.
        if (autoStartAllowed && autoStartService == null && ServiceConfig.Behaviors.HasFlag(EndPointBehaviors.AutoStart))
        {
          LocalSocket localSocket = new LocalSocket();
          autoStartService = ((IAhsokaClientEndPoint)this).CreateDefaultService();
          IAhsokaServiceSocket serviceSocket = autoStartService.CreateDefaultSocket(autoStartService.ServiceConfig);
          autoStartService.Start(localSocket, serviceSocket);
          return localSocket;
        }

        return clientSocket;
      }
    }

    protected virtual IAhsokaClientSocket CreateDefaultSocket(ServiceConfiguration config)
    {
      if (config.SocketType == TransportSocketTypes.TcpSocket)
        return new TCPClientSocket();

      throw new Exception("Socket Type is Not Supported");
    }

    protected abstract IAhsokaServiceEndPoint OnCreateDefaultService();

    IAhsokaServiceEndPoint IAhsokaClientEndPoint.CreateDefaultService()
    {
      return OnCreateDefaultService();
    }

    private void UpdateClientRegistration(CoreTransportIds transportId)
    {
      // Core ids are carried through the int value into TTransportIds so they can go through the
      // typed send path.
      TTransportIds transportToRegister = transportId.EnumToInt<CoreTransportIds>().IntToEnum<TTransportIds>();
      SendMessage(transportToRegister, new ClientRegistration() { ClientId = ((IAhsokaClientEndPoint)this).GetNotificationId() });
    }

    private bool IsValidResponse(AhsokaClientMessage request, AhsokaClientMessage response)
    {
      // Any core message with an id below zero counts as a valid response and ends the wait loop.
      return response != null && (response.Header.TransportId < 0 || (response.Header.TransportId == request.Header.TransportId && response.Header.ClientMessageId == request.Header.ClientMessageId));
    }

    protected virtual void OnReceiveNotification(AhsokaNotificationArgs args)
    {

    }

    public override bool IsStarted => isConnected;
  }
}
