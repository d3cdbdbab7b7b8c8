/*
 * Checks that a unit of measure's name is not already used by a different unit. It fetches every
 * unit from the service and looks for one with the same name. A match with the same Id is the
 * object itself, such as when re-saving an unchanged name, and it passes. SingleOrDefault throws
 * if two stored units already share the name.
 */
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class UnitOfMeasureValidation
    {
        public static bool ValidateUnitOfMeasureNameIsUnique(object businessObject, BusinessRuleArgs e)
        {
            var unitOfMeasure = (IUnitOfMeasure)businessObject;

            var existingUnitOfMeasure = e.CompanyFile.Application.CreateService<IUnitOfMeasureService>(e.CompanyFile)
                .GetAllItems()
                .SingleOrDefault(c => c.Name == unitOfMeasure.Name);

            if (existingUnitOfMeasure != null && existingUnitOfMeasure.Id != unitOfMeasure.Id)
            {
                e.Result.Code = ValidationCodes.UnitOfMeasureDuplicateNameError;
                return false;
            }

            return true;
        }
    }
}
