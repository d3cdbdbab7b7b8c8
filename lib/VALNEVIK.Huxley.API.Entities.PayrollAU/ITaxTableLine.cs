namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A band of a tax scale: from the low end up to the high end of weekly earnings, the rate and the amount
    /// taken off.
    /// </summary>
    public interface ITaxTableLine : VALNEVIK.Huxley.API.Core.IDomainObject
    {
        decimal LowEnd { get; set; }

        decimal HighEnd { get; set; }

        decimal TaxRate { get; set; }

        decimal TaxAmount { get; set; }
    }
}
