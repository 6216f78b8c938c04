/*
 * HTTP verbs that the Spark client classes pass to RestClient.Execute.
 */
namespace LanbeTro.Core.Client
{
    public enum RestRequestType
    {
        GET,
        PUT,
        POST, 
        DELETE
    }
}
