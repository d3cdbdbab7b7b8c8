/*
 * Turns a ValidationManagerKey into a new validation manager. It looks the type up in the injected
 * ValidationManagerDictionary, and when there is no exact entry it falls back to the same object
 * type and context with Operation.Any. Instances are built by reflection through the single
 * ICompanyFile constructor that the dictionary checked at registration. The exception is
 * PayrollSettingsValidationManager, which also receives the close-a-year payroll flag. Every call
 * returns a fresh instance, and nothing is cached.
 */
using VALNEVIK.Huxley.Services.Validation.ValidationManagers;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;
using System.Collections.Generic;
using System.Linq;
using ICompanyFile = VALNEVIK.Huxley.API.Core.ICompanyFile;

namespace VALNEVIK.Huxley.Services.Validation
{
    public class ValidationManagerFactory
    {
        private readonly ValidationManagerDictionary _validationManagerDictionary;

        public ValidationManagerFactory(ValidationManagerDictionary validationManagerDictionary)
        {
            _validationManagerDictionary = validationManagerDictionary;
        }

        public IValidationManager GetValidationManager(ValidationManagerKey validationManagerSpecification,
                                                       ICompanyFile companyFile,
                                                       bool isCloseAYearPairollFlow = false)
        {
            // A null result means there is no exact registration for this object type, context and
            // operation.
            var validationManagerType = _validationManagerDictionary.GetValueElseDefault(validationManagerSpecification);
            if (validationManagerType != null)
            {
                return CreateInstance(validationManagerType, companyFile, isCloseAYearPairollFlow);
            }

            // Example: a lookup for (IAccount, "None", some operation) that misses is retried as
            // (IAccount, "None", Operation.Any); the context is never widened.
            var defaultValidationManagerSpecification = new ValidationManagerKey(validationManagerSpecification.ObjectType,
                                                                                 validationManagerSpecification.Context,
                                                                                 Operation.Any);
            validationManagerType = _validationManagerDictionary.GetValueElseDefault(defaultValidationManagerSpecification);
            if (validationManagerType != null)
            {
                return CreateInstance(validationManagerType, companyFile, isCloseAYearPairollFlow);
            }

            // Returns null rather than throwing when neither key is registered, so callers must
            // check the result.
            return null;
        }

        internal IEnumerable<IValidationManager> GetAllValidationManagers(ICompanyFile companyFile)
        {
            // The sequence is lazy: instances are created as it is enumerated, new ones again on
            // each enumeration, and the payroll flag is always false here.
            return _validationManagerDictionary.Values.Select(validationManager => CreateInstance(validationManager, companyFile));
        }

        private static IValidationManager CreateInstance(System.Type validationManagerToCreate,
                                                          ICompanyFile companyFile,
                                                          bool isCloseAYearPairollFlow = false)
        {
            // Special case for weird constructor signature
            if (validationManagerToCreate == typeof(PayrollSettingsValidationManager))
            {
                return new PayrollSettingsValidationManager(companyFile, isCloseAYearPairollFlow);
            }

            var constructorInfo = ValidationManagerDictionary.GetValidationManagerConstructor(validationManagerToCreate);
            return (IValidationManager)constructorInfo.Invoke(new object[] { companyFile });
        }
    }
}
