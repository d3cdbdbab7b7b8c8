using System.IO;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU.TaxTableDataRetrievers;

namespace VALNEVIK.Huxley.BusinessLayer.Payroll
{
    /// <summary>
    /// Reads a tax table file's text (without a byte order mark or leading blank space) with the given parser.
    /// </summary>
    public class TaxTableFileReader : IPay2ValnevikParser
    {
        private readonly IPay2ValnevikParser _parser;

        public TaxTableFileReader(IPay2ValnevikParser parser)
        {
            _parser = parser;
        }

        public TaxTableDocument Parse(string data)
        {
            return _parser.Parse((data ?? string.Empty).TrimStart('\uFEFF', ' ', '\t', '\r', '\n'));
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
