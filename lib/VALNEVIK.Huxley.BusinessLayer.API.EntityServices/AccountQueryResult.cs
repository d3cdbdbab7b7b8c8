namespace VALNEVIK.Huxley.BusinessLayer.API.EntityServices
{
    /// <summary>Named by an alias of the set-tax adapters; it holds nothing the code calls.</summary>
    public class AccountQueryResult
    {
    }
}
