namespace VALNEVIK.Huxley.BusinessLayer.API
{
    /// <summary>
    /// A line that carries a tax code.
    /// </summary>
    public interface IFinanceTaxCodeLine
    {
        int? TaxCodeId { get; set; }
    }
}
