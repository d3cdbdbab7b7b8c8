/*
 * Accepts tax table XML either bare or wrapped in a TaxTableFile element. It picks out the
 * TaxTableData element and hands it, reserialised without formatting, to the inner parser.
 */
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU.TaxTableDataRetrievers;

namespace VALNEVIK.Huxley.BusinessLayer.Payroll
{
    /// <summary>
    /// Reads a tax table file: the data may stand alone or inside a &lt;TaxTableFile&gt; element; the data
    /// element goes to the inner parser.
    /// </summary>
    public class XmlTaxTableParser : IPay2ValnevikParser
    {
        private readonly IPay2ValnevikParser _inner;

        public XmlTaxTableParser(IPay2ValnevikParser inner)
        {
            _inner = inner;
        }

        public TaxTableDocument Parse(string data)
        {
            XElement root;
            try
            {
                root = XElement.Parse(data);
            }
            catch (XmlException e)
            {
                // Malformed XML becomes an invalid tax table data error here, before the inner
                // parser is reached.
                throw new HuxleyServiceException(ExceptionCodes.TaxTableDataInvalid, e);
            }
            if (root.Name.LocalName == "TaxTableFile")
            {
                // Only the first direct child named TaxTableData is used. Names match on local
                // name alone, so any namespace passes.
                root = root.Elements().FirstOrDefault(e => e.Name.LocalName == "TaxTableData");
                if (root == null)
                {
                    throw new HuxleyServiceException(ExceptionCodes.TaxTableDataInvalid);
                }
            }
            // Any other root is passed on unchanged, for the inner parser to accept or refuse.
            return _inner.Parse(root.ToString(SaveOptions.DisableFormatting));
        }

        public TaxTableDocument Parse(Stream data)
        {
            using (var reader = new StreamReader(data))
            {
                return Parse(reader.ReadToEnd());
            }
        }
    }
}
