/*
 * Registers the single validation rule for an account balance: an error when the AccountId check
 * in AccountBalanceValidation fails. The property name comes from a lambda rather than a string
 * literal.
 */
using System.Linq.Expressions;

using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;

using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
  public class AccountBalanceRuleCollection : RuleCollection<IAccountBalance>
  {

    /// <summary>
    /// Computed once for the type from a lambda over IAccountBalance, so the compiler checks that
    /// an int AccountId property exists.
    /// </summary>
    private static readonly string PROPERTY_ACCOUNTID = ObjectDescriber.GetName<IAccountBalance, int>(r => r.AccountId);

    public AccountBalanceRuleCollection()
    {
      Add(new BusinessRule(AccountBalanceValidation.AccountIdExists, Severity.Error, PROPERTY_ACCOUNTID, "Account Id must exist"));
    }

  }
}
