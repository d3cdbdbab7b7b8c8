/*
 * Declares the rules for an electronic reporting specification data template. The single rule is
 * ValidateLinesExist, reported as SevereError against the Lines property with a message about
 * missing payment summary field lines.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Validation;
using VALNEVIK.Huxley.Utilities.Reflection;


namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class ElectronicReportingSpecificationDataTemplateRuleCollection : RuleCollection<IElectronicReportingSpecificationDataTemplate>
    {
        /// <summary>
        /// This name is built by ObjectDescriber from the b =&gt; b.Lines expression instead of a
        /// string literal. Being static readonly, it is computed once and shared by all instances.
        /// </summary>
        private static readonly string PROPERTY_COMPANY_LINES = ObjectDescriber.
            GetName<IElectronicReportingSpecificationDataTemplate,
            IList<IReportablePaymentSummaryField>>(b => b.Lines);

        public ElectronicReportingSpecificationDataTemplateRuleCollection()
        {
            Add(new BusinessRule(ElectronicReportingSpecificationDataTemplateValidation.ValidateLinesExist, Severity.SevereError,
                PROPERTY_COMPANY_LINES, "Payment summary field lines missing."));
        }
    }
}
