/*
 * Builds the rule set that validates a company. Each Add pairs a check delegate from
 * CommonBusinessRules or CompanyValidation with Error severity, the property it targets and the
 * message to show. Properties are named by string literals, which the compiler does not check
 * against ICompany. Several properties stack rules: CompanyName has three, and Email, ABN,
 * PayeeNumber and PrWorkWeek have two each.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ServiceModel;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
  public class CompanyRuleCollection: RuleCollection<ICompany>
  {
    public CompanyRuleCollection()
    {
      Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, "CompanyName", "CompanyName Max length"));
      Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, "CompanyName", "You must enter a Company Name"));
      Add(new BusinessRule(CompanyValidation.ValidateCompanyName, Severity.Error, "CompanyName", "CompanyName contains invalid content"));
      Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, "Address", "Address max length rule"));
      Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, "PhoneNumber", "Phone no max length rule"));
      Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, "FaxNumber", "Fax max length rule"));
      Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, "Email", "Email max length rule"));
      Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, "ABNBranch", "Invalid ABNBranch Number"));
      // Unlike the plain regular-expression rules, the ACN, ABN and Email pattern rules also pass
      // a ValidationCodes value and a false flag.
      Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, "ACN", "Invalid ACN Number", ValidationCodes.InvalidAcn, false));
      Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, "ABN", "Invalid ABN Number", ValidationCodes.InvalidAbn, false));
      Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, "ABN", "Company Registration No. max length rule"));
      Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, "SalesTaxNO", "SalesTaxNo max length Rule"));
      Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, "PayeeNumber", "Invalid Payee Number"));
      // PayeeNumber gets both the shared pattern check and a company-specific check, and both
      // carry the same message text.
      Add(new BusinessRule(CompanyValidation.ValidatePayeeNumber, Severity.Error, "PayeeNumber", "Invalid Payee Number"));
      // PrWorkWeek is bounded on both sides by separate minimum and maximum decimal rules, and no
      // limit value is passed in either call.
      Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, "PrWorkWeek", "You must have SOME hours in your normal work week."));
      Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue, Severity.Error, "PrWorkWeek", "You may not have more than 168 hours in your normal work week."));
      Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error,"TradingName", "TradingName Max length"));
      Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, "Email", "Invalid email address", ValidationCodes.InvalidEmailAddress, false));
    }
  }
}
