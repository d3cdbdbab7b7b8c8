namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>An adjustment line of a purchase: its tax is worked out from its tax-inclusive amount.</summary>
    public interface IPurchaseEventAdjustmentLine : IPurchaseEventFinancialLine
    {
    }
}
