namespace LanbeTro.Windows.Spark.ViewModels
{
    /// <summary>
    /// The screens of the main window, in the order of its tabs. The channel manager reuses Login
    /// and ChannelManager for its own two pages (subscriptions, watch list editor).
    /// </summary>
    public enum UIIndices
    {
        Login = 0,
        ChannelManager = 1,
        Account = 2,
        Password = 3,
        ShareLink = 4,
        About = 5
    }
}
