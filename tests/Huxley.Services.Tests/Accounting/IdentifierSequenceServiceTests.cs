/*
 * Sets up a manual-billing number sequence with prefix MB, a three-digit zero-padded format and a
 * maximum of 999. It starts from last number 997 and walks the sequence over that maximum,
 * checking each formatted value.
 */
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
            sequence.SequenceType = IdentifierSequenceEventType.ManualBilling;
            sequence.Prefix = "MB";
            sequence.FormatSpecifier = "000";
            sequence.MaxValue = 999;
            // Starting just below the maximum means three increments reach the wrap. The sequence
            // goes 998, then 999, and past 999 it restarts at 1, which the 000 format shows as
            // MB001.
            sequence.SequenceNumber.LastNumber = 997;
            service.InsertItem(sequence);

            // Peeking returns 998 without using it up, so the first increment also yields 998.
            Assert.Equal("MB998", service.GetNextFormattedValue(IdentifierSequenceEventType.ManualBilling));
            Assert.Equal("MB998", service.IncrementAndReturnFormattedValue(IdentifierSequenceEventType.ManualBilling));
            Assert.Equal("MB999", service.IncrementAndReturnFormattedValue(IdentifierSequenceEventType.ManualBilling));
            Assert.Equal("MB001", service.IncrementAndReturnFormattedValue(IdentifierSequenceEventType.ManualBilling));
        }
    }
}
