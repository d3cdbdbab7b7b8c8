using System.Collections.Generic;
using System.Linq;

using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Validation;

using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;

using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;

using VALNEVIK.Huxley.ServiceModel;


namespace VALNEVIK.Huxley.Services.Entities
{
    /// <summary> 
    /// Service for handling NZ GST Return Options.
    /// </summary>
    [RegisterProfiledType( typeof( INZGSTReturnOptionsService ), ProductCode.None, ComplianceRegion.ComplianceRegionNewZealand )]
    [EndpointContract( contractType: typeof( INZGSTReturnOptionsService ) )]
    public class NZGSTReturnOptionsService : Service, INZGSTReturnOptionsService
    {
        /// <summary>
        /// Initialise a new instance of the <see cref="NZGSTReturnOptionsService"/> class.
        /// </summary>
        /// <param name="companyFile">The company file.</param>
        public NZGSTReturnOptionsService( ICompanyFile companyFile )
            : base( companyFile )
        {
        }

        /// <inheritdoc />
        public INZGSTReturnOptions GetNewNZGSTReturnOptions()
        {
            // This is opened as a read-only unit of work; nothing is submitted.
            using( IUnitOfWork uow = CompanyFile.GetNewUnitOfWork( true ) )
            {
                return new NZGSTReturnOptionsManager( uow ).GetNewNZGSTReturnOptions();
            }
        }

        /// <inheritdoc />
        public INZGSTReturnOptions GetNZGSTReturnOptions()
        {
            using( IUnitOfWork uow = CompanyFile.GetNewUnitOfWork( true ) )
            {
                return new NZGSTReturnOptionsManager( uow ).GetNZGSTReturnOptions();
            }
        }

        /// <inheritdoc />
        public INZGSTReturnOptions SetNZGSTReturnOptions( INZGSTReturnOptions options )
        {
            // Saving needs a writable unit of work, which is opened here. SubmitChanges is the
            // only commit, so an exception thrown before it leaves nothing written.
            using( IUnitOfWork uow = CompanyFile.GetNewUnitOfWork( false ) )
            {
                IEnumerable<IValidationResult> result = Validate( options );
                // Only results with Error severity block the save. Warnings are ignored here and
                // are not returned to the caller.
                if( result.Count( x => x.Severity == Severity.Error ) > 0 )
                {
                    // The exception carries every result, including warnings, so the caller can
                    // show them all together.
                    throw new HuxleyValidationException( result );
                }

                // The cast requires the concrete NZGSTReturnOptions type. Any other implementation
                // of the interface throws InvalidCastException here, after validation has already
                // passed.
                new NZGSTReturnOptionsManager( uow ).UpdateNZGSTReturnOptions( (NZGSTReturnOptions)options );
                uow.SubmitChanges();

                // The caller gets back the same instance it passed in, not a reloaded copy.
                return options;
            }
        }

        private ISAPIValidationService _validationService;

        private ISAPIValidationService ValidationService
        {
            get
            {
                // The validation service is created on first use and then reused for the lifetime
                // of this service. The lazy set is not thread-safe, so concurrent first calls may
                // each create an instance.
                return ( _validationService
                         ?? ( _validationService =
                              ( (ISAPIValidationService)
                                CompanyFile.Application.CreateService<IValidationService>( CompanyFile ) ) ) );
            }
        }

        /// <summary>
        /// Validate the specified business entity.
        /// </summary>
        /// <param name="entity">The entity to validate.</param>
        /// <returns>
        /// A list of validation results which includes one WarningValidationResult with the result message and code.
        /// If no error or warning, an empty list is returned.
        /// </returns>
        public IEnumerable<IValidationResult> Validate( object entity )
        {
            return ValidationService.Validate( entity );
        }

        /// <summary>
        /// Validates the specified business entity.
        /// </summary>
        /// <param name="entity">The entity to validate.</param>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>
        /// A list of validation results which includes one WarningValidationResult with the result message and code.
        /// If no error or warning, an empty list is returned.
        /// </returns>
        public IEnumerable<IValidationResult> Validate( object entity, string propertyName )
        {
            return ValidationService.Validate( entity, propertyName );
        }

        /// <summary>
        /// Gets the validation rules for the specified type.
        /// </summary>
        /// <param name="t">The type of the business entity.</param>
        /// <returns>
        /// A list of validation rule descriptors for the specified type.
        /// </returns>
        public IEnumerable<IBusinessRuleDescriptor> GetValidationRules( System.Type t )
        {
            return ValidationService.GetValidationRules( t );
        }

        /// <summary>
        /// Validate the specified business entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="propertyNames">The property names.</param>
        /// <returns>
        /// A list of validation results which includes one WarningValidationResult with the result message and code.
        /// If no error or warning, an empty list is returned.
        /// </returns>
        public IEnumerable<IValidationResult> Validate( object entity, IEnumerable<string> propertyNames )
        {
            // Results are collected property by property in the order given. An empty name list
            // yields an empty result.
            var results = new List<IValidationResult>();
            foreach( string name in propertyNames )
            {
                results.AddRange( Validate( entity, name ) );
            }
            return results;
        }
    }
}
