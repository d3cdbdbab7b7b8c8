namespace VALNEVIK.Huxley.API.EmailLimit
{
    /// <summary>
    /// What the email limiter decided for one send, for the log.
    /// </summary>
    public class EmailLimitLogEvent
    {
        public int RecipientCount { get; set; }

        public int Limit { get; set; }

        public bool CanSend { get; set; }

        public double ElapsedTime { get; set; }

        public override string ToString()
        {
            return string.Format("Recipients={0}, Limit={1}, CanSend={2}, ElapsedMs={3}", RecipientCount, Limit, CanSend, ElapsedTime);
        }
    }
}
