/*
 * Gives a company property a 32-bit integer value.
 */
namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICompanyPropertyInt : ICompanyProperty
    {
        int Value { get; set; }
    }
}
