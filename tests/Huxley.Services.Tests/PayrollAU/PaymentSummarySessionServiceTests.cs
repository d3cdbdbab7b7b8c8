/*
 * Checks that the payment summary session service finds a session only when both the payroll year
 * and the electronic reporting specification id match. Sessions for 2025 and 2026 are saved on the
 * shared company file fixture.
 */
using VALNEVIK.Huxley.API.Services.PayrollAU;
using Xunit;

namespace Huxley.Services.Tests.PayrollAU
{
    public class PaymentSummarySessionServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public PaymentSummarySessionServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void ASession_IsFoundByPayrollYearAndReportingSpecification()
        {
            var service = _file.Application.CreateService<IPaymentSummarySessionService>(_file.CompanyFile);
            foreach (var year in new[] { 2025, 2026 })
            {
                var session = service.GetNewItem();
                session.PayrollYear = year;
                session.ElectronicReportingSpecificationId = 7;
                service.InsertItem(session);
            }

            // Of the saved pairs (2025, 7) and (2026, 7), asking for 2026 with 7 returns a
            // session. Asking with the wrong specification (8), or for a year with no session
            // (2024), returns null.
            Assert.Equal(2026, service.GetPaymentSummarySession(2026, 7).PayrollYear);
            Assert.Null(service.GetPaymentSummarySession(2026, 8));
            Assert.Null(service.GetPaymentSummarySession(2024, 7));
        }
    }
}
