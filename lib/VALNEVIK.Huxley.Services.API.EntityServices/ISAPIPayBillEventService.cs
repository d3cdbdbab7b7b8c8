using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>The service side of the bill payments.</summary>
    public interface ISAPIPayBillEventService : IPayBillEventService
    {
        IPayBillEvent GetItemById(IDataSession ds, int id);

        bool EstablishIsFinanciallyEditable(IDataSession ds, IPayBillEvent evt, bool? isIncludedInBankDeposit);

        bool EstablishIsFinanciallyDeletable(IDataSession ds, IPayBillEvent evt);
    }
}
