/*
 * Declares combining two tax codes passed as a tax code pair. It also validates an entity as a
 * whole, by one property or by several properties, and gives the business rules for a type.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.API.Services.Combine
{
    public interface ICombineTaxCodesService : IService
    {
        ITaxCodePair GetNewTaxCodePair();

        bool CombineTaxCodes(ITaxCodePair taxCodePair);

        /// <summary>
        /// Adds a flag for deleting the secondary tax code; both overloads return a bool.
        /// </summary>
        bool CombineTaxCodes(ITaxCodePair taxCodePair, bool deleteSecondaryTaxCode);

        IEnumerable<IValidationResult> Validate(object entity);

        IEnumerable<IValidationResult> Validate(object entity, string propertyName);

        IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t);

        IEnumerable<IValidationResult> Validate(object entity, IEnumerable<string> propertyNames);
    }
}
