/*
 * Enumerates security group kinds with implicit values, from None at 0 through User at 11.
 */
namespace LanbeTro.Core.Client
{
    public enum SecurityGroopType
    {
        None,
        Device,
        Account,
        Administrator,
        Provisioning,
        DeviceId,
        Management,
        ProvisioningAdmin,
        ReleaseAdmin,
        RoleBased,
        SparkProvisioning,
        User
    }
}
