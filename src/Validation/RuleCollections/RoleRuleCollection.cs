/*
 * Registers the rules for a role. Name must be non-blank, unique and within a length limit, and
 * Description must be within a length limit. SystemRoleId must agree with whether the role is a
 * system role. Property names are taken from lambdas over IRole instead of string literals.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Enums;
using System.Linq.Expressions;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
  public class RoleRuleCollection : RuleCollection<IRole>
  {
    /// <summary>
    /// Each name is computed once from a lambda, so the compiler checks that the referenced IRole
    /// property exists with the given type.
    /// </summary>
    private static readonly string NameProperty = ObjectDescriber.GetName<IRole, string>(r => r.Name);
    private static readonly string DescriptionProperty = ObjectDescriber.GetName<IRole, string>(r => r.Description);
    private static readonly string IsSystemProperty = ObjectDescriber.GetName<IRole, bool>(r => r.IsSystem);
    private static readonly string SystemRoleId = ObjectDescriber.GetName<IRole, SystemRoleId?>(r => r.SystemRoleId);

    public RoleRuleCollection()
    {
      Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, NameProperty, "Name must not have more than 255 characters."));
      Add(new BusinessRule(CommonBusinessRules.StringRequiredNotWhitespace, Severity.Error, NameProperty, "Name must not be blank or whitespace."));
      Add(new BusinessRule(RoleValidation.NameMustBeUnique, Severity.Error, NameProperty, "Name must be unique."));
      Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, DescriptionProperty, "Description must not have more than 4000 characters."));
      // By their names and messages, these two rules cover both directions: a system role needs a
      // SystemRoleId, and a non-system role must not have one.
      Add(new BusinessRule(RoleValidation.SystemRoleMustHaveSystemRoleId, Severity.Error, SystemRoleId, "System Role must have a SystemRoleId."));
      Add(new BusinessRule(RoleValidation.NonSystemRoleMustNotHaveSystemRoleId, Severity.Error, SystemRoleId, "Only System Roles can have a SystemRoleId."));        
    }
  }
}
