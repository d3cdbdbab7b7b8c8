using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Configuration;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.API.Validation;

namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// Runs the rules of type T on an object of a company file: each rule's test gets the rule, the company file,
    /// the data session and the validation context; a test that fails gives a result with the rule's property,
    /// severity and message, and the code the test set (else the rule's own code). A failing rule that exits on
    /// failure ends the run. Only breaches come back.
    /// </summary>
    public class ValidationManager<T> : IValidationManager
    {
        private readonly List<IBusinessRule> _rules = new List<IBusinessRule>();

        public ValidationManager(ICompanyFile companyFile)
        {
            CompanyFile = companyFile;
        }

        /// <summary>
        /// A manager for objects that belong to no company file (settings of a file yet to be made), whose rules
        /// take their values from the policy.
        /// </summary>
        public ValidationManager(ISAPIBRVPolicy policy)
        {
            Policy = policy;
        }

        /// <summary>
        /// The same, for a policy as the policy manager hands it out.
        /// </summary>
        public ValidationManager(VALNEVIK.Huxley.API.Configuration.IBRVPolicy policy)
            : this(policy as ISAPIBRVPolicy)
        {
        }

        public ISAPIBRVPolicy Policy { get; }

        public ICompanyFile CompanyFile { get; }

        public IEnumerable<IBusinessRule> Rules => _rules;

        public Type Type => typeof(T);

        /// <summary>
        /// Adds the rules, each with the parameters that the rule parameters and the business-rule values of the
        /// policy (the company file's) give its type and name (when the rule carries none of its own).
        /// </summary>
        public void AddBusinessRule(IBusinessRule rule)
        {
            AddBusinessRules(new[] { rule });
        }

        public void AddBusinessRules(IEnumerable<IBusinessRule> rules)
        {
            foreach (var rule in rules)
            {
                if (rule is BusinessRule businessRule && !businessRule.Parameters.Any())
                {
                    foreach (var parameter in BusinessRuleParameters.For(typeof(T), businessRule.RuleName))
                    {
                        businessRule.AddParameter(parameter.Name, parameter.Value);
                    }
                    var values = (Policy ?? (CompanyFile as ISAPICompanyFile)?.BRVPolicy as ISAPIBRVPolicy)?.GetRuleInfo(businessRule.RuleName, typeof(T).Name);
                    foreach (var parameter in values?.Parameters ?? new List<BRVRuleParameter>())
                    {
                        businessRule.AddParameter(parameter.Name, Convert.ToString(parameter.Value, CultureInfo.InvariantCulture));
                    }
                }
                _rules.Add(rule);
            }
        }

        public IEnumerable<IValidationResult> ValidateObject(IDomainObject domainObject, IDataSession session, object context)
        {
            return Run(domainObject, _rules, session, context);
        }

        public IEnumerable<IValidationResult> ValidateProperty(IDomainObject domainObject, string propertyName, IDataSession session, object context)
        {
            return Run(domainObject, _rules.Where(r => string.Equals(r.PropertyName, propertyName, StringComparison.OrdinalIgnoreCase)), session, context);
        }

        private List<IValidationResult> Run(IDomainObject domainObject, IEnumerable<IBusinessRule> rules, IDataSession session, object context)
        {
            var results = new List<IValidationResult>();
            if (!(domainObject is T))
            {
                return results;
            }
            var validationContext = context as IValidationContext ?? new ValidationContext(CompanyFile as IIntCompanyFile);
            foreach (var rule in rules.OfType<BusinessRule>())
            {
                var args = new BusinessRuleArgs(rule, CompanyFile, session, validationContext) { BusinessObject = domainObject };
                args.Result.BusinessObject = domainObject;
                if (rule.Handler(domainObject, args))
                {
                    continue;
                }
                if (args.Result.Code == ValidationCodes.Success)
                {
                    args.Result.Code = rule.ValidationCode;
                }
                if (validationContext.IgnoreWarnings && args.Result.Severity != Severity.Error && args.Result.Severity != Severity.Critical)
                {
                    continue;
                }
                results.Add(args.Result);
                if (rule.ExitOnFail)
                {
                    break;
                }
            }
            return results;
        }
    }
}
