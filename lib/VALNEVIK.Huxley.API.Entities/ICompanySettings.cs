using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The company file's settings.
    /// </summary>
    public interface ICompanySettings : IDomainObject
    {
        int Id { get; }

        int LastSaleInvoiceNumber { get; set; }
    }
}
