/*
 * Collects the PSAR lines in their fixed output order and renders them as one string. Header lines
 * come first, then individual, labour hire and ETP lines, then a total line built from the three
 * counts.
 */
namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Psar
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Line;

	internal class PsarFileBuilder
	{
		private readonly List<PsarLine> _lines = new List<PsarLine>();

		public PsarFileBuilder(SupplierLine1 supplierLine1, SupplierLine2 supplierLine2, SupplierLine3 supplierLine3, PayerIdentityLine payerIdentityLine, SoftwareLine softwareLine, IEnumerable<PsarLine> individualLines, IEnumerable<PsarLine> labourHireLines, IEnumerable<PsarLine> etpLines)
		{
			_lines.Add(supplierLine1);
			_lines.Add(supplierLine2);
			_lines.Add(supplierLine3);
			_lines.Add(payerIdentityLine);
			_lines.Add(softwareLine);

			_lines.AddRange(individualLines);
			_lines.AddRange(labourHireLines);
			_lines.AddRange(etpLines);

			// The individual count includes any FBT lines, since IndividualLines puts them in the
			// same sequence.
			_lines.Add(new TotalLine(individualLines.Count(), labourHireLines.Count(), etpLines.Count()));
		}

		public string ToPsarFormat()
		{
			var sb = new StringBuilder();
			foreach (var line in _lines)
			{
				// Each line's text is appended as it is; nothing is put between lines here.
				sb.Append(line.ToPsarFormat());
			}

			return sb.ToString();
		}
	}
}
