/*
 * Checks that a new location's identifier is not already used by another location. The identifier
 * is looked up through an ILocationService created from the company file's application, and the
 * duplicate code is set on args.Result when another location has it.
 */
namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	using System;

	using VALNEVIK.Huxley.API;
	using VALNEVIK.Huxley.API.Entities;
	using VALNEVIK.Huxley.ServiceModel.Validation;
	using VALNEVIK.Huxley.ValidationFramework;
	using VALNEVIK.Huxley.BusinessLayer.Core;
	using Huxley.API.Core;
	using Huxley.API.Services.Entities;


	public static class LocationValidation
	{
		/// <summary>
		/// Validates the identifier is unique.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="args">The args.</param>
		[EntityValidationMethod(EntityValidationTypes.New)]
		public static Boolean ValidateLocationID(Object entity, BusinessRuleArgs args)
		{
			ILocation typedEntity = entity as ILocation;
			ICompanyFile companyFile = args.CompanyFile;

			ILocationService service = companyFile.Application.CreateService<ILocationService>(args.CompanyFile);
			
			// An entity that is not an ILocation passes without any lookup.
			if (typedEntity != null)
			{
				ILocation component = service.GetLocationByIdentifier( typedEntity.Identifier );
				// A match whose Id equals the entity's own is the same location and passes.
				if (component != null && component.Id != typedEntity.Id)
				{
					args.Result.Code = ValidationCodes.LocationDuplicateName;
					return false;
				}				
			}

			return true;
		}
	}
}
