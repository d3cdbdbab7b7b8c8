using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// One rule of a type: the test that its handler runs on an object, the property it is about, and the code,
    /// severity and message of a breach. Its parameters (bounds, patterns) are named values the test reads.
    /// </summary>
    public class BusinessRule : IBusinessRule, IRule
    {
        public BusinessRule(BusinessRuleHandler handler, string propertyName, string messageTemplate)
            : this(handler, Severity.Error, propertyName, messageTemplate)
        {
        }

        public BusinessRule(BusinessRuleHandler handler, Severity severity, string propertyName, string messageTemplate,
            ValidationCodes validationCode, bool exitOnFail)
            : this(handler, severity, propertyName, messageTemplate, RuleType.Default, validationCode, exitOnFail)
        {
        }

        public BusinessRule(BusinessRuleHandler handler, Severity severity, string propertyName, string messageTemplate,
            RuleType ruleType = RuleType.Default, ValidationCodes validationCode = ValidationCodes.Success,
            bool exitOnFail = false, bool allowSaveToContinue = false)
        {
            Handler = handler;
            Severity = severity;
            PropertyName = propertyName;
            Message = messageTemplate;
            RuleType = ruleType;
            ValidationCode = validationCode;
            ExitOnFail = exitOnFail || ruleType == RuleType.RuleBreakStopsValidation;
            AllowSaveToContinue = allowSaveToContinue;
        }

        /// <summary>A rule whose breach the user may override (save anyway) when isOverRidable.</summary>
        public BusinessRule(BusinessRuleHandler handler, Severity severity, string propertyName, string messageTemplate, bool isOverRidable)
            : this(handler, severity, propertyName, messageTemplate, RuleType.Default, ValidationCodes.Success, false, isOverRidable)
        {
        }

        public BusinessRuleHandler Handler { get; }

        public string PropertyName { get; }

        public Severity Severity { get; }

        public string Message { get; }

        public RuleType RuleType { get; }

        /// <summary>
        /// The code a breach carries when the test sets none of its own; Success when the rule gives none.
        /// </summary>
        public ValidationCodes ValidationCode { get; }

        public ValidationCodes Code => ValidationCode;

        /// <summary>
        /// A breach of this rule ends the validation of the object.
        /// </summary>
        public bool ExitOnFail { get; }

        public bool AllowSaveToContinue { get; }

        /// <summary>
        /// The property and the test: "CardImage_ImageMaxLength".
        /// </summary>
        public string RuleName => PropertyName + "_" + Handler?.Method.Name;

        public RuleParameterCollection Parameters { get; set; } = new RuleParameterCollection();

        IEnumerable<RuleParameter> IBusinessRule.Parameters => Parameters;

        IEnumerable<RuleParameter> IRule.Parameters => Parameters;

        /// <summary>
        /// The rule's name in a validation policy (its RuleName).
        /// </summary>
        public string Name => RuleName;

        /// <summary>
        /// Whether a validation policy has the rule switched on.
        /// </summary>
        public bool IsActive { get; set; } = true;

        /// <summary>
        /// The parameters, to change them (the list that Parameters reads).
        /// </summary>
        public List<RuleParameter> Params => Parameters.Items;

        public IEnumerable<IValidationResult> ValidateRule(object businessObject, VALNEVIK.Huxley.API.Core.ICompanyFile companyFile, VALNEVIK.Huxley.API.Core.IDataSession dataSession)
        {
            var args = new BusinessRuleArgs(this, companyFile, dataSession, new ValidationContext(companyFile as VALNEVIK.Huxley.API.Core.IIntCompanyFile)) { BusinessObject = businessObject };
            args.Result.BusinessObject = businessObject;
            if (Handler(businessObject, args))
            {
                args.Result.Code = ValidationCodes.Undefined;
            }
            else if (args.Result.Code == ValidationCodes.Success)
            {
                args.Result.Code = ValidationCode;
            }
            return new IValidationResult[] { args.Result };
        }

        public BusinessRule AddParameter(string name, string value)
        {
            Parameters.Add(new RuleParameter(name, value));
            return this;
        }
    }
}
