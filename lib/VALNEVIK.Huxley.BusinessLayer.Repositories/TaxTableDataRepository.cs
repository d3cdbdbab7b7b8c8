using System;
using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The tax table documents a company file keeps, one a revision.
    /// </summary>
    public class TaxTableDataRepository : RepositoryBase<TaxTableData, ISAPITaxTableData>, ITaxTableDataRepository
    {
        /// <summary>
        /// The latest revision in force on the date that this product version may load.
        /// </summary>
        public ISAPITaxTableData GetTaxTableDataForDate(IUnitOfWork uow, DateTime date, Version productVersion)
        {
            return Table(uow).Where(d => d.RevisionDate <= date).ToList()
                .Where(d => d.MinProductMajorVersion < productVersion.Major
                    || (d.MinProductMajorVersion == productVersion.Major && d.MinProductMinorVersion <= productVersion.Minor))
                .OrderByDescending(d => d.RevisionDate).ThenByDescending(d => d.DataVersion)
                .FirstOrDefault();
        }
    }
}
