/*
 * Builds the fixed-width record naming who supplies the file and how to reach them. It writes a
 * name, a contact person, a phone, a fax and a file reference, uppercased and padded to 200, 38,
 * 15, 15 and 16 characters, then 327 spaces. The values come from the provider details when both
 * provider objects are given, and from the company and its contact otherwise.
 */
using System.Text;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Line
{
    internal class SupplierLine2 : PsarLine
    {
        private readonly StringBuilder _output;

        public SupplierLine2(IPaymentSummaryProviderContactDetails providerContactDetails, IPaymentSummaryProviderDetails providerDetails, IPaymentSummaryCompanyDetails companyDetails, IPaymentSummaryCompanyContactDetails contactDetails)
        {
            string supplierName;
            string supplierContactName;
            string supplierPhoneNumber;
            string supplierFaxNumber;
            string supplierReferenceNumber;

            // Provider data is used only when both provider objects are non-null. The fallback
            // reads companyDetails and contactDetails without a null check, so both must be
            // present in that case, and it leaves the file reference blank.
            if (providerContactDetails != null && providerDetails != null)
            {
                supplierName = providerDetails.CompanyName ?? string.Empty;
                supplierContactName = providerContactDetails.Name ?? string.Empty;
                supplierPhoneNumber = providerContactDetails.Phone ?? string.Empty;
                supplierFaxNumber = providerContactDetails.Fax ?? string.Empty;
                supplierReferenceNumber = providerContactDetails.FileReference ?? string.Empty;
            }
            else
            {
                supplierName = companyDetails.CompanyName ?? string.Empty;
                supplierContactName = contactDetails.Name ?? string.Empty;
                supplierPhoneNumber = contactDetails.Phone ?? string.Empty;
                supplierFaxNumber = contactDetails.Fax ?? string.Empty;
                supplierReferenceNumber = string.Empty;
            }

            _output = new StringBuilder();
            _output.Append("628IDENTREGISTER2");
            _output.Append(StringUtility.Substring(supplierName, 200).ToUpper().PadRight(200));
            _output.Append(StringUtility.Substring(supplierContactName, 38).ToUpper().PadRight(38));
            _output.Append(StringUtility.Substring(supplierPhoneNumber, 15).ToUpper().PadRight(15));
            _output.Append(StringUtility.Substring(supplierFaxNumber, 15).ToUpper().PadRight(15));
            _output.Append(StringUtility.Substring(supplierReferenceNumber, 16).ToUpper().PadRight(16));
            // 327 spaces of filler close the record.
            _output.AppendFormat("{0, 327}", " ");
        }

        public override string ToPsarFormat()
        {
            return _output.ToString();
        }
    }
}
