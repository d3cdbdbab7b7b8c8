using System;
using System.Text;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Line
{
    /// <summary>
    /// First supplier record: supplier ABN, run type, run date and the specification identifier.
    /// </summary>
    internal class SupplierLine1 : PsarLine
    {
        /// <summary>
        /// The current version of the Electronic Specification for this document
        /// </summary>
        private const string ElectronicSpecificationVersion = "12.0";

        /// <summary>
        /// Field Content: Enter `P' for a production file (that is, a genuine run of the process).
        /// Enter `T' for a test file (that is, the file was not generated through a genuine run of the process).
        /// </summary>
        private const string RunTypeTestOrProduction = "P";

        private readonly StringBuilder _output;

        public SupplierLine1(string supplierAbn, int payrollYear)
        {
            // The run date is always 30 June of the payroll year, not the actual generation date.
            var runDate = new DateTime(payrollYear, 6, 30);
            // Combines the fixed prefix with the specification version, for example
            // "EAPFEMPA012.0".
            var softwareProductIdentifier = $"EAPFEMPA0{ElectronicSpecificationVersion}";
            
            _output = new StringBuilder();
            _output.Append("628IDENTREGISTER1");
            // Spaces are stripped from the ABN and the result is cut or padded to exactly 11
            // characters.
            _output.Append(StringUtility.Substring(supplierAbn.Replace(" ", ""), 11).PadRight(11));
            _output.Append(RunTypeTestOrProduction);
            _output.Append(LineHelper.FormattedAtoDate(runDate));
            _output.Append(softwareProductIdentifier);
            _output.AppendFormat("{0, 578}", " ");
        }

        public override string ToPsarFormat()
        {
            return _output.ToString();
        }
    }
}
