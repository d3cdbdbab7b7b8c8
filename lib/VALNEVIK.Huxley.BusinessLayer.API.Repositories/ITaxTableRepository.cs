/*
 * Declares the tax table repository: a new-line factory, a lookup by description and revision
 * date, and a read of the revision date.
 */
using System;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// TaxTable
    /// </summary>
    public interface ITaxTableRepository : IRepository<ISAPITaxTable>
    {
        ITaxTableLine GetNewLine();

        /// <summary>
        /// revisionDate has the same nullable type that GetRevisionDate returns, so that result can
        /// be passed straight in.
        /// </summary>
        ITaxTable GetTaxTableByDescription(IUnitOfWork uow, string description, DateTime? revisionDate);

        DateTime? GetRevisionDate(IUnitOfWork uow);
    }
}
