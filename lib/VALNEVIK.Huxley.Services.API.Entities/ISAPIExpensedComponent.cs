using VALNEVIK.Huxley.API.Entities;
namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// A tax transaction component of the kind ExpensedComponent holds.
    /// </summary>
    public interface ISAPIExpensedComponent : ISAPITaxTransactionComponent, IExpensedComponent
    {
    }
}
