/*
 * Builds the fixed-width record that names the software. It writes COMMERCIAL, the product name,
 * VERSION and the version, uppercased and fitted to 80 characters, then Y, then 536 spaces of
 * filler.
 */
using System.Text;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Line
{
    internal class SoftwareLine : PsarLine
    {
        private readonly StringBuilder _output;

        public SoftwareLine(string productName, string productVersion)
        {
            var softwareName = $"COMMERCIAL {productName} VERSION {productVersion}";

            _output = new StringBuilder();
            _output.Append("628SOFTWARE");
            _output.Append(StringUtility.Substring(softwareName, 80).ToUpper().PadRight(80));
            _output.Append("Y");
            _output.AppendFormat("{0, 536}", " ");
        }

        public override string ToPsarFormat()
        {
            return _output.ToString();
        }
    }
}
