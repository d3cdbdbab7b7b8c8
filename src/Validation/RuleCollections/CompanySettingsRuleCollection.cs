/*
 * Declares a rule collection for company settings whose constructor adds no rules.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CompanySettingsRuleCollection:RuleCollection<ICompanySettings>
    {
        public CompanySettingsRuleCollection()
        {
        }
    }
}
