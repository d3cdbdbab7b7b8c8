/*
 * Validates a single domain object or a whole aggregate, with overloads that can also take a data
 * session, a company file, a create flag or a validation context, and looks up rule descriptors.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.API.Validation;

namespace VALNEVIK.Huxley.API.Services.Validation
{
    /// <summary>
    /// Validates entities and aggregates of a company file against the registered rules.
    /// </summary>
    public interface IValidationService : IService, IValidator
    {
        /// <summary>
        /// This is the shortest overload; the others add a data session, a company file, a create
        /// flag or a context.
        /// </summary>
        IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot entity);

        IEnumerable<IValidationResult> ValidateAggregate(IDataSession ds, IAggregateRoot entity);

        /// <summary>
        /// Looks up the rule descriptors for one type, while GetAllValidationRules takes no type.
        /// </summary>
        IEnumerable<IBusinessRuleDescriptor> GetInterfaceValidationRules(Type t);

        IEnumerable<IBusinessRuleDescriptor> GetAllValidationRules();

        IEnumerable<IValidationResult> Validate(IDomainObject entity, ICompanyFile companyFile, IDataSession dataSession);

        IEnumerable<IValidationResult> Validate(IDomainObject entity, ICompanyFile companyFile, IDataSession dataSession, IValidationContext context);

        IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot entity, bool isCreateOperation, ICompanyFile companyFile, IDataSession dataSession);

        IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot entity, bool isCreateOperation, ICompanyFile companyFile, IDataSession dataSession, IValidationContext context);

        IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession, IValidationContext context);

        IEnumerable<IValidationResult> ValidateAggregate(IDataSession ds, IAggregateRoot entity, IValidationContext context);

        /// <summary>
        /// Builds the context that the context-taking overloads accept, so ignoreWarnings is set
        /// once here rather than on each call.
        /// </summary>
        IValidationContext CreateContext(bool ignoreWarnings);
    }
}
