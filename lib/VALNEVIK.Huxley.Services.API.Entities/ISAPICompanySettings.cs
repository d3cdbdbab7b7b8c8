/*
 * Service-side company settings as a cloneable aggregate root, with a new-record flag and optional
 * default customer and supplier account record ids.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPICompanySettings : IIntCompanySettings, IAggregateRoot, ICloneable<ISAPICompanySettings>
    {
        bool IsNew { get; }

        int? DefaultCustomerAccountRecordId { get; set; }

        int? DefaultSupplierAccountRecordId { get; set; }
    }
}
