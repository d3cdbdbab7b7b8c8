namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>The freight line of a purchase.</summary>
    public interface IPurchaseEventFreightLine : IPurchaseEventFinancialLine
    {
    }
}
