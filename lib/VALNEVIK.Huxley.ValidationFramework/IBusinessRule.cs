using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// One rule: what it checks, on which property, and the code, severity and message of a breach.
    /// </summary>
    public interface IBusinessRule
    {
        string PropertyName { get; }

        ValidationCodes Code { get; }

        Severity Severity { get; }

        string Message { get; }

        string RuleName { get; }

        IEnumerable<RuleParameter> Parameters { get; }

        /// <summary>
        /// Runs the rule on the object: one result, with the Undefined code when the rule passes.
        /// </summary>
        IEnumerable<IValidationResult> ValidateRule(object businessObject, VALNEVIK.Huxley.API.Core.ICompanyFile companyFile, VALNEVIK.Huxley.API.Core.IDataSession dataSession);
    }
}
