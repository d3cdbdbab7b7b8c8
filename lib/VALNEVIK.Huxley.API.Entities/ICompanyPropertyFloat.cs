/*
 * Gives a company property a single-precision floating-point value.
 */
namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICompanyPropertyFloat : ICompanyProperty
    {
        float Value { get; set; }
    }
}
