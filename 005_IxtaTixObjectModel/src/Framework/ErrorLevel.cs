namespace IxtaTix.ObjectModel.Framework
{
    public enum ErrorLevel
    {
        /// <summary>
        /// Severity levels, listed from least to most severe.
        /// </summary>
        Informational, Warning, Error
    }
}
