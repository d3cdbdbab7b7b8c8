namespace VALNEVIK.Huxley.API.Services.PayrollAU.TaxTableDataRetrievers
{
    /// <summary>
    /// The tax table service's answer: a code, and the tax table document when it sends one.
    /// </summary>
    public class ExternalTaxTableServiceResponse
    {
        public ExternalTaxTableServiceResponseCode ResponseCode { get; set; }

        public string Data { get; set; }
    }
}
