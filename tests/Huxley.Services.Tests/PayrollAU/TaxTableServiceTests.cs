/*
 * Loads a small tax table document into the tax table service twice and checks the result. The
 * first load makes the "Tax Free Threshold" scale with its bands and revision date. A second
 * document with a higher version and the same revision date replaces the bands.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using Xunit;

namespace Huxley.Services.Tests.PayrollAU
{
    public class TaxTableServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public TaxTableServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        /// <summary>
        /// Builds a one-scale document with two bands split at 361. Only the version number and the
        /// rate of the upper band vary between calls.
        /// </summary>
        private static string Document(int version, decimal topRate)
        {
            return "<TaxTableFile><TaxTableData RevisionDate=\"2026-07-01\" Version=\"" + version + "\" MinProductVersion=\"1.0\">"
                + "<TaxScale Description=\"Tax Free Threshold\">"
                + "<Band LowEnd=\"0\" HighEnd=\"361\" Rate=\"0\" Amount=\"0\"/>"
                + "<Band LowEnd=\"361\" HighEnd=\"999999\" Rate=\"" + topRate + "\" Amount=\"68.3462\"/>"
                + "</TaxScale></TaxTableData></TaxTableFile>";
        }

        [Fact]
        public void LoadingATaxTableFile_MakesItsScales_AndANewerVersionReplacesTheBands()
        {
            var service = _file.Application.CreateService<ITaxTableService>(_file.CompanyFile);
            Assert.False(service.IsTaxTableDataLoaded());

            service.LoadTaxTable(Document(1, 0.19m));

            var scale = service.GetTaxTableByDescription("Tax Free Threshold");
            // The bands are ordered by their low end, so the rates compare in band order: 0 for
            // the lower band, then the top rate.
            Assert.Equal(new[] { 0m, 0.19m }, scale.TaxLines.OrderBy(l => l.LowEnd).Select(l => l.TaxRate));
            Assert.Equal(new DateTime(2026, 7, 1), service.GetTaxTableRevisionDate());
            Assert.True(service.IsTaxTableDataLoaded());

            // Version 2 carries the same revision date. Reading two rates, 0 and 0.16, shows the
            // old bands were replaced, not added to.
            service.LoadTaxTable(Document(2, 0.16m));

            Assert.Equal(new[] { 0m, 0.16m }, service.GetTaxTableByDescription("Tax Free Threshold").TaxLines.OrderBy(l => l.LowEnd).Select(l => l.TaxRate));
            Assert.Equal(2, service.GetTaxTableVersionByRevisionDate(new DateTime(2026, 7, 1)));
        }
    }
}
