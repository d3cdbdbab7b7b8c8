/*
 * Checks the validation applied when a payment summary data template with payer details is
 * inserted. Each case fills in the same company and contact details and varies only the ABN and
 * the postcode. The template must either save with a non-zero id or be refused with a validation
 * exception that lists the expected code.
 */
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.PayrollAU
{
    public class ElectronicReportingSpecificationDataTemplateServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public ElectronicReportingSpecificationDataTemplateServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Theory]
        [InlineData("51824753556", "7000", null)]
        [InlineData("51824753557", "7000", ValidationCodes.PaymentSummaryCompanyContactDetailsTheEnteredAbnHasFailedChecksumValidation)]
        [InlineData("51824753556", "3000", ValidationCodes.PaymentSummaryCompanyDetailsTheEnteredPostCodeIsNotAllowedPerStateCombination)]
        public void ThePayersDetails_NeedAValidAbnAndAPostcodeOfTheirState(string abn, string postcode, ValidationCodes? refusal)
        {
            var templates = _file.Application.CreateService<IElectronicReportingSpecificationDataTemplateService>(_file.CompanyFile);
            var template = templates.GetNewItem();
            template.Lines.Add(templates.GetNewStandardPaymentSummaryField("Gross Payments", ""));
            template.CompanyDetails = templates.GetNewCompanyDetails();
            template.CompanyDetails.CompanyName = "Harbour Traders";
            template.CompanyDetails.StreetAddress1 = "1 Wharf Road";
            template.CompanyDetails.City = "Hobart";
            template.CompanyDetails.State = "TAS";
            template.CompanyDetails.Postcode = postcode;
            template.ContactDetails = templates.GetNewCompanyContactDetails();
            template.ContactDetails.Name = "Sam Payer";
            template.ContactDetails.Phone = "03 6200 1234";
            template.ContactDetails.AbnOrWpn = abn;

            // A null refusal code means the insert must succeed. Contains lets other validation
            // results appear alongside the expected one.
            if (refusal == null)
            {
                Assert.NotEqual(0, templates.InsertItem(template).Id);
            }
            else
            {
                var refused = Assert.Throws<HuxleyValidationException>(() => templates.InsertItem(template));
                Assert.Contains(refused.ValidationResults, r => r.Code == refusal.Value);
            }
        }
    }
}
