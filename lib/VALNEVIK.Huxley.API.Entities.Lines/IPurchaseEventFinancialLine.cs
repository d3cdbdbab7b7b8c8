namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A purchase line that posts an amount, with its tax, to an account.
    /// </summary>
    public interface IPurchaseEventFinancialLine : IPurchaseEventLineBase, IFinancialLineBase
    {
    }
}
