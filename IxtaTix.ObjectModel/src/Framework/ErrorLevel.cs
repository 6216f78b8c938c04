namespace IxtaTix.ObjectModel.Framework
{
    public enum ErrorLevel
    {
        /// <summary>
        /// Severity levels, listed from least to most severe.
        /// </summary>
        Informational, Warning, Error,

        // Other names the callers use, placed by severity: notes, then warnings, then errors.
        None = -9, NONE = -8, OK = -7, Detail = -6, Message = -5, Info = -4, Information = -3, Advisory = -2,
        Low = 10, Caution = 11, Medium = 12,
        High = 20, Violation = 21, RuleFailure = 22, MustFix = 23, Failure = 24, Critical = 25, Severe = 26, Fatal = 27, System = 28
    }
}
