/*
 * Builds the fixed-width address record for the file's supplier: a street address, a postal
 * address and an email, followed by 275 spaces. As in the supplier name record, provider data is
 * used only when both provider objects exist. Otherwise the company's street address and its
 * contact's email are used, and the postal address is left blank. Each address is laid out as two
 * 38-character lines, a 27-character city and a 27-character state block.
 */
using System.Text;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Line
{
    internal class SupplierLine3 : PsarLine
    {
        private readonly StringBuilder _output;

        public SupplierLine3(IPaymentSummaryProviderContactDetails providerContactDetails, IPaymentSummaryProviderDetails providerDetails, IPaymentSummaryCompanyDetails companyDetails, IPaymentSummaryCompanyContactDetails contactDetails)
        {
            string streetAddress1;
            string streetAddress2;
            string city;
            string state;
            string postcode;
            string country;
            string postalAddress1;
            string postalAddress2;
            string postalCity;
            string postalState;
            string postalPostcode;
            string postalCountry;
            string email;
            // Provider data is used only when both provider objects are non-null. In the fallback,
            // companyDetails and contactDetails are read directly, so neither may be null.
            if (providerContactDetails != null && providerDetails != null)
            {
                streetAddress1 = providerDetails.StreetAddress1 ?? string.Empty;
                streetAddress2 = providerDetails.StreetAddress2 ?? string.Empty;
                city = providerDetails.City ?? string.Empty;
                state = providerDetails.State ?? string.Empty;
                // A missing postcode becomes 0000 rather than an empty string, so the 4-character
                // postcode field is filled with zeros instead of spaces.
                postcode = providerDetails.Postcode ?? new string('0', 4);
                country = providerDetails.Country ?? string.Empty;
                postalAddress1 = providerContactDetails.Address1 ?? string.Empty;
                postalAddress2 = providerContactDetails.Address2 ?? string.Empty;
                postalCity = providerContactDetails.City ?? string.Empty;
                postalState = providerContactDetails.State ?? string.Empty;
                postalPostcode = providerContactDetails.PostCode ?? new string('0', 4);
                postalCountry = providerContactDetails.Country ?? string.Empty;
                email = providerContactDetails.Email ?? string.Empty;
            }
            else
            {
                streetAddress1 = companyDetails.StreetAddress1 ?? string.Empty;
                streetAddress2 = companyDetails.StreetAddress2 ?? string.Empty;
                city = companyDetails.City ?? string.Empty;
                state = companyDetails.State ?? string.Empty;
                postcode = companyDetails.Postcode ?? new string('0', 4);
                country = companyDetails.Country ?? string.Empty;
                // Without provider data there is no postal address. Its text fields are empty and
                // its postcode is 0000, so the postal block is written as spaces apart from that
                // postcode.
                postalAddress1 = string.Empty;
                postalAddress2 = string.Empty;
                postalCity = string.Empty;
                postalState = string.Empty;
                postalPostcode = new string('0', 4);
                postalCountry = string.Empty;
                email = contactDetails.Email ?? string.Empty;
            }

            _output = new StringBuilder();
            _output.Append("628IDENTREGISTER3");
            _output.Append(StringUtility.Substring(streetAddress1, 38).ToUpper().PadRight(38));
            _output.Append(StringUtility.Substring(streetAddress2, 38).ToUpper().PadRight(38));
            _output.Append(StringUtility.Substring(city, 27).ToUpper().PadRight(27));
            // The street state block is either OTH, 9999 and a 20-character country, or the state,
            // the postcode and 20 spaces. Either way it is 27 characters, and the test ignores
            // case.
            if (state.ToUpper() == "OTH")
            {
                _output.Append(state.ToUpper());
                _output.Append("9999");
                _output.Append(StringUtility.Substring(country, 20).ToUpper().PadRight(20));
            }
            else
            {
                _output.Append(StringUtility.Substring(state, 3).ToUpper().PadRight(3));
                _output.Append(StringUtility.Substring(postcode, 4).ToUpper().PadRight(4));
                _output.AppendFormat("{0, 20}", " ");
            }

            _output.Append(StringUtility.Substring(postalAddress1, 38).ToUpper().PadRight(38));
            _output.Append(StringUtility.Substring(postalAddress2, 38).ToUpper().PadRight(38));
            _output.Append(StringUtility.Substring(postalCity, 27).ToUpper().PadRight(27));
            // The postal address gets the same 27-character state block, decided by its own state
            // value.
            if (postalState.ToUpper() == "OTH")
            {
                _output.Append(postalState.ToUpper());
                _output.Append("9999");
                _output.Append(StringUtility.Substring(postalCountry, 20).ToUpper().PadRight(20));
            }
            else
            {
                _output.Append(StringUtility.Substring(postalState, 3).ToUpper().PadRight(3));
                _output.Append(StringUtility.Substring(postalPostcode, 4).ToUpper().PadRight(4));
                _output.AppendFormat("{0, 20}", " ");
            }

            // The email is the only text field in this record that is not uppercased, so its case
            // is kept as entered.
            _output.Append(StringUtility.Substring(email, 76)
                .PadRight(76));
            // 275 spaces of filler end the record.
            _output.AppendFormat("{0, 275}", " ");
        }

        public override string ToPsarFormat()
        {
            return _output.ToString();
        }
    }
}
