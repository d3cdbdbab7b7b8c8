using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework;

using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Referral source descriptions must be unique, and a description cannot change once a sale
    /// uses the source.
    /// </summary>
    public static class ReferralSourceValidation
    {
        public static bool ValidatedDescriptionIsUnique(object businessObject, BusinessRuleArgs e)
        {
            IReferralSource referralSource = (IReferralSource)businessObject;

            //make sure we are not creating duplicate referral source
            // Please note that this check is done at session level, so if the user introduces in the same session two 
            // referral sources with same name, the check will not be done for the each other.
            // Though after the save this will be validated.
            var existingReferralSource = e
               .CompanyFile
               .Application
               .CreateService<ISAPIReferralSourceService>(e.CompanyFile)
               .GetReferralSourceByDescription(e.DataSession, referralSource.Description);

            // A match with the same Id is the record being saved, so re-saving without a rename
            // passes.
            if (existingReferralSource != null && existingReferralSource.Id != referralSource.Id)
            {
                e.Result.Code = ValidationCodes.ReferralSourceDescriptionAlreadyUsed;
                return false;
            }
            return true;

        }

        /// <summary>
        /// The usage query runs only for a stored source whose description differs from its tracked
        /// value.
        /// </summary>
        public static bool ValidatedReferralSourceUsedOnSale(object businessObject, BusinessRuleArgs e)
        {
            ISAPIReferralSource referralSource = (ISAPIReferralSource)businessObject;
            ISAPIReferralSourceService referralSourceService = e.CompanyFile.Application.CreateService<ISAPIReferralSourceService>(e.CompanyFile);
            
            if (!referralSource.IsNew && referralSource.Description != referralSource.TrackedDescription.Value
                && referralSourceService.IsReferralSourceUsedOnSale(e.DataSession, referralSource.Id))
            {
                e.Result.Code = ValidationCodes.ReferralSourceDescriptionCannotChange;
                return false;
            }
            return true;

        }

    }
}
