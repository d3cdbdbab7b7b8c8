/*
 * Enforces that a category's identifier is unique. It looks up any existing category with the same
 * identifier through the category service and fails if that category has a different id.
 */
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.EntityServices.EntityValidation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.API;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	public static class CategoryValidation
	{
		public static bool ValidationCategoryNumberExists(object entity, BusinessRuleArgs args)
		{
			var companyFile = args.CompanyFile;
			var dataSession = args.DataSession;
			// A category service is created from the application for each call.
			var categoryService = (ISAPICategoryService)companyFile.Application.CreateService<ICategoryService>(args.CompanyFile);
			var categoryEntity = entity as ICategory;
			if (categoryEntity != null)
			{
				var entityByCategoryNumber = categoryService.GetCategoryByIdentifier(dataSession, categoryEntity.Identifier);
				// A match with the same id is the entity itself, as when an existing category is
				// resaved, so it passes.
				if (entityByCategoryNumber != null && entityByCategoryNumber.Id != categoryEntity.Id)
				{
					args.Result.Code = ValidationCodes.CTGRY_AlreadyExists;
					return false;
				}
			}
			else
			{
				// An entity that is not an ICategory also fails, with the same already-exists
				// code.
				args.Result.Code = ValidationCodes.CTGRY_AlreadyExists;
				return false;
			}
			return true;
		}
	}
}
