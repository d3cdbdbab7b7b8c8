/*
 * Gives a company property a nullable boolean value, so the value can be unset.
 */
namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICompanyPropertyBool : ICompanyProperty
    {
        bool? Value { get; set; }
    }
}
