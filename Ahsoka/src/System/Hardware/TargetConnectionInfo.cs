namespace Ahsoka.System.Hardware;

/// <summary>
///     Provides information relating to a target's connectivity 
/// </summary>
public class TargetConnectionInfo : ITargetConnectionInfo, IConnectionInfo
{
    /// <summary>
    ///     Gets/Sets the target's platform family
    /// </summary>
    public PlatformFamily PlatformFamily { get; set; }
    /// <summary>
    ///     Gets/Sets the target's platform qualifier
    /// </summary>

    public string PlatformQualifier { get; set; }
    /// <summary>
	///   Gets/Sets the target's host name or IP address for communication  
	/// </summary>
    public string HostName { get; set; }
    /// <summary>
	///    Gets/Sets the target's user name for ssh communication  
	/// </summary>
    public string UserName { get; set; }
    /// <summary>
	///   Gets the private key (ssh) to use when communicating with the target  
	/// </summary>
    public string PrivateKeyFile { get; set; }
    /// <summary>
	///  Gets/Sets the ssh port used to communicate with the target 
	/// </summary>
    public int Port { get; set; }
}
