/*
 * Declares the tax table data repository, adding a lookup by date and product version.
 */
using System;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// TaxTableData
    /// </summary>
    public interface ITaxTableDataRepository : IRepository<ISAPITaxTableData>
    {
        /// <summary>
        /// Takes both a date and a System.Version, so the caller must supply a product version.
        /// </summary>
        ISAPITaxTableData GetTaxTableDataForDate(IUnitOfWork uow, DateTime date, Version productVersion);
    }
}
