using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// TimeSheetEntryTransaction
    /// </summary>
    public interface ITimeSheetEntryTransactionService : IBusinessObjectService<ITimeSheetEntryTransaction>
    {
        VALNEVIK.Huxley.API.Entities.PayrollAU.ITimeSheetEntryTransactionLine GetNewTimeSheetEntryTransactionLine();
    }
}
