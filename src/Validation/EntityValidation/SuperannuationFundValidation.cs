using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Provides validations for Entities.Payroll.SuperannuationFund
    /// </summary>
    public static class SuperannuationFundValidation
    {
        /// <summary>
        /// The cast throws InvalidCastException unless the company file is an ISAPICompanyFile and
        /// the factory returns an ISuperannuationFundRepository.
        /// </summary>
        private static ISuperannuationFundRepository GetRepository(ICompanyFile companyFileArg)
        {
            return (ISuperannuationFundRepository)((ISAPICompanyFile)companyFileArg).RepositoryFactory.GetRepository<ISAPISuperannuationFund>();
        }

        /// <summary>
        /// Validate that the name is unique.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static Boolean ValidateNameUnique(Object businessObject, BusinessRuleArgs args)
        {
            ISuperannuationFund superannuationFund = (ISuperannuationFund)businessObject;

            ISuperannuationFund foundSuperannuationFund = GetRepository(args.CompanyFile).GetSuperannuationFundByName(args.DataSession, superannuationFund.Description);

            // A match with the same Id is the fund itself being saved, so renaming nothing or
            // re-saving is allowed; only another fund with this description fails.
            if (foundSuperannuationFund != null
                && foundSuperannuationFund.Id != superannuationFund.Id)
            {
                args.Result.Code = ValidationCodes.SuperFundNameExists;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validates that the IBox superannuation fund exists.
        /// </summary>
        /// <param name="businessObject">The business object.</param>
        /// <param name="args">Arguments about this Business Rule.</param>
        /// <returns>true if valid</returns>
        public static Boolean ValidateIBoxSuperannuationFundExist(Object businessObject, BusinessRuleArgs args)
        {
            // Takes the whole business object and args; the id check itself lives in
            // EntityValidation.EntityIdExistsValidate.
            return EntityValidation.EntityIdExistsValidate<ISAPIIBoxSuperannuationFund>(businessObject, args);
        }
    }
}
