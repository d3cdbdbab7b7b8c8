namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>Whether an amount or account is in the company's own currency or a foreign one.</summary>
    public enum CurrencyType
    {
        Local,
        Foreign
    }
}
