/*
 * Turns tax table XML text into a TaxTableDocument. The root's attributes make the header, each
 * TaxScale becomes a setup object group, and each Band inside it adds a band of four decimals. The
 * original text is kept as RawData. Malformed XML, unparsable or overflowing values and missing
 * required attributes all surface as one invalid tax table data error, with the first problem as
 * the inner exception.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU.TaxTableDataRetrievers;

namespace VALNEVIK.Huxley.BusinessLayer.Payroll
{
    /// <summary>
    /// Reads the tax table data itself:
    /// &lt;TaxTableData RevisionDate="yyyy-MM-dd" Version="n" MinProductVersion="major.minor"&gt; with one
    /// &lt;TaxScale Description="..."&gt; a scale, each holding &lt;Band LowEnd HighEnd Rate Amount/&gt; elements.
    /// Anything else is invalid tax table data.
    /// </summary>
    public class PlainTaxTableParser : IPay2ValnevikParser
    {
        public TaxTableDocument Parse(string data)
        {
            try
            {
                var root = XElement.Parse(data);
                // A well-formed document with any other root is refused here. This exception type
                // is not in the catch filter, so it passes through unwrapped.
                if (root.Name.LocalName != "TaxTableData")
                {
                    throw new HuxleyServiceException(ExceptionCodes.TaxTableDataInvalid);
                }
                // A missing RevisionDate or Version reads as null and makes the parse throw
                // ArgumentNullException, which the filter below wraps. A missing MinProductVersion
                // counts as 0.0.
                var document = new TaxTableDocument
                {
                    Header = new TaxTableHeader
                    {
                        TaxTableVersion = new TaxTableVersion(
                            DateTime.ParseExact((string)root.Attribute("RevisionDate"), "yyyy-MM-dd", CultureInfo.InvariantCulture),
                            int.Parse((string)root.Attribute("Version"), CultureInfo.InvariantCulture)),
                        MinProductVersion = Version.Parse((string)root.Attribute("MinProductVersion") ?? "0.0")
                    },
                    RawData = data
                };
                foreach (var scale in root.Elements("TaxScale"))
                {
                    var group = new TaxTableSetupObjectGroup((string)scale.Attribute("Description"));
                    foreach (var band in scale.Elements("Band"))
                    {
                        group.AddBand(Number(band, "LowEnd"), Number(band, "HighEnd"), Number(band, "Rate"), Number(band, "Amount"));
                    }
                    document.TaxTableSetUpObjects.Add(group);
                }
                return document;
            }
            catch (Exception e) when (e is XmlException || e is FormatException || e is ArgumentNullException || e is OverflowException)
            {
                throw new HuxleyServiceException(ExceptionCodes.TaxTableDataInvalid, e);
            }
        }

        /// <summary>
        /// Reads the whole stream as text, disposes it, then parses the text as above.
        /// </summary>
        public TaxTableDocument Parse(Stream data)
        {
            using (var reader = new StreamReader(data))
            {
                return Parse(reader.ReadToEnd());
            }
        }

        private static decimal Number(XElement element, string name)
        {
            // Parses with the invariant culture and NumberStyles.Number, so "1,234.50" reads as
            // 1234.50 whatever the thread culture is. A missing attribute throws
            // ArgumentNullException.
            return decimal.Parse((string)element.Attribute(name), NumberStyles.Number, CultureInfo.InvariantCulture);
        }
    }
}
