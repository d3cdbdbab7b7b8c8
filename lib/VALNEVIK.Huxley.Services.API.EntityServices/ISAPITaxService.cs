using VALNEVIK.Huxley.API.Services.Accounting;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the tax service.
    /// </summary>
    public interface ISAPITaxService : ITaxServiceLocal
    {
    }
}
