namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// Whether a PAYG instalment is worked out from a rate or is a set amount.
    /// </summary>
    public enum BASPAYGInstalmentOption
    {
        Rate,
        Amount
    }
}
