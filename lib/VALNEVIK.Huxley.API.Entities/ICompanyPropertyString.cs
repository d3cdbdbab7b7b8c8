/*
 * Gives a company property a text value, which may be null.
 */
namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICompanyPropertyString : ICompanyProperty
    {
        string Value { get; set; }
    }
}
