/*
 * Keeps the server URL, credentials and an authorization, and uses them to log the shared team and
 * provisioning clients in. Each login method does nothing when its shared client already holds an
 * authorization; otherwise it reuses the stored authorization through a refresh-token login, or
 * logs in with the password and stores the result.
 */
using LanbeTro.Core.Client;
using LanbeTro.Core.DataTransferObjects;
using LanbeTro.Core.Security;
using Newtonsoft.Json;

namespace Ahsoka.Spark;

// Interim Variables for Spark Connection
public class SparkConnectionInfo
{
    public string Url { get; set; }
    /// <summary>
    /// Stays null until a password login stores its result, unless a caller sets it first.
    /// </summary>
    public AuthorizationDTO? CurrentAuthorization { get; set; }

    // Using Spark Credentials
    public string Login { get; set; }

    public string Password { get; set; }

    internal void LoginToTeamClient()
    {
        if (SparkAccountClient.SharedSparkClient.CurrentAuthorization == null)
        {
            if (CurrentAuthorization != null)
            {
                // We have already connected so use auth information
                SparkAccountClient.SharedSparkClient.LoginWithRefreshToken(Url, CurrentAuthorization);
            }
            else
            {
                // The returned authorization is kept so that a later login, including one to the
                // provisioning client, can skip the password.
                CurrentAuthorization = SparkAccountClient.SharedSparkClient.LoginToSpark(Url,SparkEndPointType.Team, SecurityGroopType.ReleaseAdmin, Login, SecureLocalStrings.ToSecureString(Password));
            }
        }  
    }
    
    internal void LoginToProvisioningClient()
    {
        if (SparkProvisioningClient.SharedSparkClient.CurrentAuthorization == null)
        {
            if (CurrentAuthorization != null)
            {
                // We have already connected so use auth information
                SparkProvisioningClient.SharedSparkClient.LoginWithRefreshToken(Url, CurrentAuthorization);
            }
            else
            {
                CurrentAuthorization = SparkProvisioningClient.SharedSparkClient.LoginToSpark(Url,SparkEndPointType.Provisioning, SecurityGroopType.ProvisioningAdmin, Login, SecureLocalStrings.ToSecureString(Password));
            }
        }
    }
}
