using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Validation;

namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// What a rule's test works with: the rule, the company file, the data session and validation context of the
    /// run, the object under test, and the result that a breach fills in.
    /// </summary>
    public class BusinessRuleArgs
    {
        public BusinessRuleArgs(BusinessRule rule, ICompanyFile companyFile, IDataSession dataSession, IValidationContext context)
        {
            Rule = rule;
            CompanyFile = companyFile as ISAPICompanyFile;
            DataSession = dataSession;
            Context = context;
            Result = new ValidationResult
            {
                PropertyName = rule?.PropertyName,
                Severity = rule?.Severity ?? API.Core.Validation.Severity.Error,
                Message = rule?.Message,
                Code = ValidationCodes.Success
            };
        }

        public BusinessRule Rule { get; }

        public ISAPICompanyFile CompanyFile { get; }

        public IDataSession DataSession { get; }

        public IValidationContext Context { get; }

        public ValidationResult Result { get; }

        public object BusinessObject { get; set; }

        public T GetBusinessObject<T>()
        {
            return (T)BusinessObject;
        }
    }
}
