/*
 * Stores an employee's payment summary with its reportable field rows, and keeps the termination
 * payment details as one JSON text column. EtpInformation is the unmapped object and
 * EtpInformationData its stored form. Reading the text serialises the object; writing the text
 * replaces the object with a new EtpDetailsVO. Clone gives a copy that has its own list of fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Text.Json;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An employee's payment summary; its field amounts are read with it, the termination payment is kept as text.
    /// </summary>
    public class EmployeePaymentSummary : EntityBase, ISAPIEmployeePaymentSummary
    {
        public ISAPIEmployeePaymentSummary Clone()
        {
            var copy = (EmployeePaymentSummary)CloneAs<ISAPIEmployeePaymentSummary>();
            // A new list holding the same field objects, so adding or removing fields on the copy
            // leaves this summary's list as it was.
            copy.Fields = Fields.ToList();
            return copy;
        }

        public Guid UID { get; set; } = Guid.NewGuid();

        public int EmployeePayrollDetailsId { get; set; }

        public int PaymentSummarySessionId { get; set; }

        public bool IsOriginalSubmission { get; set; } = true;

        [IncludeWithParent]
        public List<ReportableEmployeePaymentSummaryField> Fields { get; set; } = new List<ReportableEmployeePaymentSummaryField>();

        [NotMapped]
        public IList<IReportableEmployeePaymentSummaryField> Lines =>
            new InterfaceList<IReportableEmployeePaymentSummaryField, ReportableEmployeePaymentSummaryField>(Fields);

        [NotMapped]
        public IEtpDetails EtpInformation { get; set; }

        public string EtpInformationData
        {
            // Any IEtpDetails is first turned into an EtpDetailsVO, so the JSON always has that
            // class's shape.
            get { return EtpInformation == null ? null : JsonSerializer.Serialize(ToVO(EtpInformation)); }
            // Null text clears the object; text that is not valid JSON for EtpDetailsVO makes
            // JsonSerializer throw.
            set { EtpInformation = value == null ? null : JsonSerializer.Deserialize<EtpDetailsVO>(value); }
        }

        private static EtpDetailsVO ToVO(IEtpDetails details)
        {
            // An EtpDetailsVO passes through as it is; any other implementation has its five
            // properties copied into a new one.
            return details as EtpDetailsVO ?? new EtpDetailsVO
            {
                PaymentDate = details.PaymentDate,
                DeathBenefit = details.DeathBenefit,
                EtpCode = details.EtpCode,
                IsTransitional = details.IsTransitional,
                IsFromEarlyIncomeYear = details.IsFromEarlyIncomeYear
            };
        }
    }
}
