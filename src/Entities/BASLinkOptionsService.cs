namespace VALNEVIK.Huxley.Services.Entities
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using VALNEVIK.Huxley.API;
	using VALNEVIK.Huxley.API.Configuration;
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.Core.Validation;
	using VALNEVIK.Huxley.API.Services.Entities;
	using VALNEVIK.Huxley.API.Services.Validation;
	using VALNEVIK.Huxley.BusinessLayer.Core;
	using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
	using VALNEVIK.Huxley.Services.API.Validation;

	/// <summary>
	/// Registered only for the Australian compliance region, so other regions do not resolve this
	/// service through the profile.
	/// </summary>
	[RegisterProfiledType(typeof(IBASLinkOptionsService), ProductCode.Undefined, ComplianceRegion.Australia)]
	[ServiceModel.EndpointContract(typeof(IBASLinkOptionsService))]
	public class BASLinkOptionsService : Core.Service, IBASLinkOptionsService
	{
		private ISAPIValidationService _validationService;

        public BASLinkOptionsService(ICompanyFile companyFile) : base(companyFile)
		{
		}

		/// <summary>
		/// Gets a new <see cref="IBASLinkOptions"/> instance.
		/// </summary>
		/// <returns>
		/// A new <see cref="IBASLinkOptions"/> instance.
		/// </returns>
		public IBASLinkOptions GetNewBASLinkOptions()
		{
			// Opens a unit of work with true, the same flag the plain read below uses, while the
			// save passes false.
			using (IUnitOfWork ds = this.CompanyFile.GetNewUnitOfWork(true))
			{
				var manager = new BaslinkOptionsManager(ds);
				return manager.GetNewBASLinkOptions();
			}
		}

		/// <summary>
		/// Gets the <see cref="IBASLinkOptions"/>.
		/// </summary>
		/// <returns>
		/// The <see cref="IBASLinkOptions"/>.
		/// </returns>
		public IBASLinkOptions GetBASLinkOptions()
		{
			using (IUnitOfWork ds = this.CompanyFile.GetNewUnitOfWork(true))
			{
				var manager = new BaslinkOptionsManager(ds);
				return manager.GetBASLinkOptions();
			}
		}

		/// <summary>
		/// Sets the <see cref="IBASLinkOptions"/>
		/// </summary>
		/// <param name="options">
		/// The <see cref="IBASLinkOptions"/>.
		/// </param>
		/// <returns>
		/// The <see cref="IBASLinkOptions"/>.
		/// </returns>
		/// <exception cref="HuxleyValidationException">
		/// Validation error occurred.
		/// </exception>
		public IBASLinkOptions SetBASLinkOptions(IBASLinkOptions options)
		{
			// The unit of work is opened before validation, so a validation failure still disposes
			// it without submitting anything.
			using (IUnitOfWork ds = this.CompanyFile.GetNewUnitOfWork(false))
			{
				var results = this.Validate(options);
				// Only Error severity blocks the save; warnings and information results are
				// ignored and not returned to the caller.
				if (results.Count(x => x.Severity == Severity.Error)
				    > 0)
				{
					throw new HuxleyValidationException(results);
				}

				var manager = new BaslinkOptionsManager(ds);
				// The cast requires the caller to pass the business-layer BaslinkOptions type; any
				// other IBASLinkOptions implementation throws InvalidCastException here.
				manager.UpdateBASLinkOptions((VALNEVIK.Huxley.BusinessLayer.Entities.BaslinkOptions)options);

				// Nothing is persisted until this call, so a throw from UpdateBASLinkOptions
				// leaves the store unchanged.
				ds.SubmitChanges();

				return options;
			}
		}

		/// <summary>
		/// Created lazily and cached per service instance; if the created service is not an
		/// ISAPIValidationService the cast yields null and every Validate call throws
		/// NullReferenceException.
		/// </summary>
		private ISAPIValidationService ValidationService
		{
			get
			{
				if (this._validationService == null)
				{
					this._validationService =
						this.CompanyFile.Application.CreateService<IValidationService>(this.CompanyFile) as
						ISAPIValidationService;
				}
				return this._validationService;
			}
		}

		/// <summary>
		/// Validates the specified object.
		/// </summary>
		/// <param name="entity">
		/// The object to validate.
		/// </param>
		/// <returns>
		/// A sequence of <see cref="IValidationResult"/> objects describing the rule violations.
		/// </returns>
		public IEnumerable<IValidationResult> Validate(object entity)
		{
			return this.ValidationService.Validate(entity);
		}

		/// <summary>
		/// Validates the property of the entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to validate.
		/// </param>
		/// <param name="propertyName">
		/// The name of the property to validate.
		/// </param>
		/// <returns>
		/// A sequence of <see cref="IValidationResult"/> objects describing the rule violations.
		/// </returns>
		public IEnumerable<IValidationResult> Validate(object entity, String propertyName)
		{
			return this.ValidationService.Validate(entity, propertyName);
		}

		/// <summary>
		/// Gets the validation rules for the given type.
		/// </summary>
		/// <param name="t">
		/// The object <see  cref="Type" />.
		/// </param>
		/// <returns>
		/// A sequence of <see cref="IBusinessRuleDescriptor" /> objects that describe the rules.
		/// </returns>
		public IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
		{
			return this.ValidationService.GetValidationRules(t);
		}

		/// <summary>
		/// Validates the given entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to validate.
		/// </param>
		/// <param name="propertyNames">
		/// The names of the properties to validate.
		/// </param>
		/// <returns>
		/// A sequence of <see cref="IValidationResult"/> objects describing the rule violations.
		/// </returns>
		public IEnumerable<IValidationResult> Validate(object entity, IEnumerable<string> propertyNames)
		{
			// Results are concatenated per property in the given order, so a name listed twice has
			// its results added twice; an empty list gives an empty result.
			var results = new List<IValidationResult>();
			foreach (string propertyName in propertyNames)
			{
				results.AddRange(this.Validate(entity, propertyName));
			}
			return results;
		}
	}
}
