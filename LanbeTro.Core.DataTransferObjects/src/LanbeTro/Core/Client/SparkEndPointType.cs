/*
 * Enumerates fourteen endpoint kinds with implicit values, Security at 0 through UpdateOnly at 13;
 * Teams (5) and Team (11) are separate values.
 */
namespace LanbeTro.Core.Client
{
    public enum SparkEndPointType
    {
        Security,
        ConnectedDisplay,
        Management,
        Spark,
        Provisioning,
        Teams,
        Azure,
        EvaluationEndPoint,
        External,
        Production,
        SparkProvisioning,
        Team,
        TwoWay,
        UpdateOnly
    }
}
