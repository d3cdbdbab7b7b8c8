namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// How often PAYG instalments are reported.
    /// </summary>
    public enum BASPAYGInstallmentRepFreq
    {
        NoPAYGInstallment
    }
}
