namespace VALNEVIK.Huxley.API.Services.PayrollAU.TaxTableDataRetrievers
{
    /// <summary>
    /// What the tax table service answered.
    /// </summary>
    public enum ExternalTaxTableServiceResponseCode
    {
        NoResult = 0,
        Data,
        NoNewData,
        NoMatchingData,
        InvalidSerialOrDataFileGUIDPair,
    }
}
