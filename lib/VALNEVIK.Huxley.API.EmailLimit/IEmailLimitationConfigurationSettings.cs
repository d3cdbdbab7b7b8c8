namespace VALNEVIK.Huxley.API.EmailLimit
{
    /// <summary>
    /// The limits the email limiter applies.
    /// </summary>
    public interface IEmailLimitationConfigurationSettings
    {
        int MaxRecipientsPerSend { get; }
    }
}
