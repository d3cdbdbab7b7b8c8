using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Services.API.Entities;
using Xunit;

namespace Huxley.Services.Tests.Accounting
{
    public class IdentifierSequenceServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public IdentifierSequenceServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void IncrementAndReturnFormattedValue_NumbersInTurn_AndWrapsPastTheMaximum()
        {
            var service = _file.Application.CreateService<ISAPIIdentifierSequenceService>(_file.CompanyFile);
            var sequence = service.GetNewIdentifierSequence();
            sequence.SequenceType = IdentifierSequenceEventType.GeneralAccountingEvent;
            sequence.Prefix = "GJ";
            sequence.FormatSpecifier = "000";
            sequence.MaxValue = 999;
            sequence.SequenceNumber.LastNumber = 997;
            service.InsertItem(sequence);

            Assert.Equal("GJ998", service.GetNextFormattedValue(IdentifierSequenceEventType.GeneralAccountingEvent));
            Assert.Equal("GJ998", service.IncrementAndReturnFormattedValue(IdentifierSequenceEventType.GeneralAccountingEvent));
            Assert.Equal("GJ999", service.IncrementAndReturnFormattedValue(IdentifierSequenceEventType.GeneralAccountingEvent));
            Assert.Equal("GJ001", service.IncrementAndReturnFormattedValue(IdentifierSequenceEventType.GeneralAccountingEvent));
        }
    }
}
