/*
 * Checks how a reporting specification is chosen by date. Two specifications with different
 * effective dates are saved against one template. Lookups just before, on and well before the
 * later effective date then show which version is picked.
 */
using System;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using Xunit;

namespace Huxley.Services.Tests.PayrollAU
{
    public class ElectronicReportingSpecificationServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public ElectronicReportingSpecificationServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void TheSpecificationOfADate_IsTheLatestInEffectOnThatDate()
        {
            var templates = _file.Application.CreateService<IElectronicReportingSpecificationDataTemplateService>(_file.CompanyFile);
            var template = templates.GetNewItem();
            template.Lines.Add(templates.GetNewStandardPaymentSummaryField("Gross Payments", ""));
            // The template is saved first because each specification holds its id.
            template = templates.InsertItem(template);
            var service = _file.Application.CreateService<IElectronicReportingSpecificationService>(_file.CompanyFile);
            foreach (var (version, effective) in new[] { ("11.0", new DateTime(2025, 7, 1)), ("12.0", new DateTime(2026, 7, 1)) })
            {
                var specification = service.GetNewItem();
                specification.ElectronicReportingSpecificationDataTemplateId = template.Id;
                specification.Version = version;
                specification.EffectiveDate = effective;
                service.InsertItem(specification);
            }

            // The day before the later effective date still falls under the earlier version, and
            // the effective day itself already uses the new one. A date before every effective
            // date finds no specification and returns null.
            Assert.Equal("11.0", service.GetElectronicReportingSpecification(new DateTime(2026, 6, 30)).Version);
            Assert.Equal("12.0", service.GetElectronicReportingSpecification(new DateTime(2026, 7, 1)).Version);
            Assert.Null(service.GetElectronicReportingSpecification(new DateTime(2025, 6, 30)));
        }
    }
}
