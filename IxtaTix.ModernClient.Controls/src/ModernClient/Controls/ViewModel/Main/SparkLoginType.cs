namespace IxtaTix.ModernClient.Controls.ViewModel.Main
{
    /// <summary>
    /// Outcome of a Spark sign-in (StartupViewModel.LoginStatus): signed in, not signed in, or working
    /// offline on a still-valid refresh token.
    /// </summary>
    public enum SparkLoginType
    {
        NotLoggedIn,
        LoggedIn,
        Offline
    }
}
