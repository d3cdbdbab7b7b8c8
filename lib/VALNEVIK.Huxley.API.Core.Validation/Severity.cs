namespace VALNEVIK.Huxley.API.Core.Validation
{
    /// <summary>
    /// How much a broken rule weighs: an Error stops a save, a Critical result asks to be confirmed, a Warning and
    /// Information come back with the saved item. The other names are the same weights under the names the rules use.
    /// </summary>
    public enum Severity
    {
        Information = 0,
        Warning = 1,
        Critical = 2,
        Error = 3,
        Informational = Information,
        WARNING = Warning,
        Warn = Warning,
        Low = Warning,
        Important = Warning,
        ERROR = Error,
        Failure = Error,
        Fatal = Error,
        SevereError = Error,
        Invalid = Error,
        Denied = Error,
        Reject = Error,
        High = Error,
        Envelope = Error,
        FixProblemAndRunValidationAgain = Error
    }
}
