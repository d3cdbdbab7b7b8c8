using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// Runs the rules of one type on an object or on one of its properties.
    /// </summary>
    public interface IValidationManager
    {
        IEnumerable<IBusinessRule> Rules { get; }

        void AddBusinessRule(IBusinessRule rule);

        /// <summary>
        /// The type whose rules this manager runs.
        /// </summary>
        Type Type { get; }

        IEnumerable<IValidationResult> ValidateObject(IDomainObject domainObject, IDataSession session, object context);

        IEnumerable<IValidationResult> ValidateProperty(IDomainObject domainObject, string propertyName, IDataSession session, object context);
    }
}
