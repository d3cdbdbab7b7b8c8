using System.Text;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Line
{
    /// <summary>
    /// File total record, holding the count of every record in the file, this one included.
    /// </summary>
    internal class TotalLine : PsarLine
    {
        private readonly StringBuilder _total;

        /// <summary>
        /// In total there are always 5 header lines plus 1 footer line that need to be added to the amount
        /// </summary>
        private const int HeaderCount = 5;

        private const int FooterCount = 1;

        public TotalLine(int individualCount, int labourHireCount, int eligibleTerminationsCount)
        {
            // For example, 10 individuals, 2 labour-hire and 1 termination give 5 + 10 + 2 + 1 + 1
            // = 19.
            var total = HeaderCount + individualCount + labourHireCount + eligibleTerminationsCount + FooterCount;

            _total = new StringBuilder();
            _total.Append("628FILE-TOTAL");
            _total.AppendFormat("{0, -8:D8}", total);
            _total.AppendFormat("{0, 607}", " ");
        }

        public override string ToPsarFormat()
        {
            return _total.ToString();
        }
    }
}
