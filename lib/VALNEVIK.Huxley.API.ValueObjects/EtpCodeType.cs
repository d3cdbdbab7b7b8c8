namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>The code of an employment termination payment on the payment summary (one letter each).</summary>
    public enum EtpCodeType
    {
        R,
        O,
        S,
        P,
        D,
        B,
        N,
        T
    }
}
