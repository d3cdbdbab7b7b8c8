/*
 * Declares the members shared by the superannuation payroll category repositories. It is generic
 * over the stored type, which must be a class implementing ISAPISuperannuationPayrollCategory.
 * Three factories make new reference objects, and the queries return TSapi, so each derived
 * repository gets its own type back. The reference checks take ids and answer with a bool.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// What the three superannuation payroll category repositories share.
    /// </summary>
    public interface ISuperannuationPayrollCategoryRepository<TSapi> : IRepository<TSapi>
        where TSapi : class, ISAPISuperannuationPayrollCategory
    {
        /// <summary>
        /// This factory and the two below take no session parameter.
        /// </summary>
        ISuperannuationCalculationBasisPayrollCategoryRef GetNewSuperannuationCalculationBasisPayrollCategoryRef();

        ISuperannuationLimitPayrollCategoryRef GetNewSuperannuationLimitPayrollCategoryRef();

        ISuperannuationExemptPayrollCategoryRef GetNewSuperannuationExemptPayrollCategoryRef();

        /// <summary>
        /// Takes a unit of work, while every other query here takes a data session.
        /// </summary>
        IEnumerable<ISuperannuationExemptPayrollCategorySummary> GetAllAllowableExemptions(IUnitOfWork uow);

        /// <summary>
        /// Returns TSapi, so callers of a derived repository get its own category type without
        /// casting.
        /// </summary>
        IEnumerable<TSapi> GetSuperByExemptionWages(IDataSession ds, ISuperannuationExemptPayrollCategoryRef exemption);

        /// <summary>
        /// The three HasReference checks and IsAccountReferenced each take one id and answer with a
        /// bool.
        /// </summary>
        bool HasReferenceToDeductionPayrollCategory(IDataSession ds, int deductionPayrollCategoryId);

        bool HasReferenceToHourlyWagesPayrollCategory(IDataSession ds, int hourlyPayrollCategoryId);

        bool HasReferenceToSuperannuationPayrollCategory(IDataSession ds, int superannuationPayrollCategoryId);

        bool IsAccountReferenced(IDataSession ds, int accountId);

        TSapi GetSuperannuationPayrollCategoryByName(IDataSession ds, string name);
    }
}
