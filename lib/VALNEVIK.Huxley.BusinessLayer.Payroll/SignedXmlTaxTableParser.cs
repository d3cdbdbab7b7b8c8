using System.IO;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU.TaxTableDataRetrievers;

namespace VALNEVIK.Huxley.BusinessLayer.Payroll
{
    /// <summary>
    /// Reads the signed tax table files that the tax table store publishes. A file is accepted only when its
    /// signature checks out against the publisher's certificate; the product has no such certificate here, so
    /// every signed file is refused as invalid tax table data.
    /// </summary>
    public class SignedXmlTaxTableParser : IPay2ValnevikParser
    {
        public TaxTableDocument Parse(string data)
        {
            throw new HuxleyServiceException(ExceptionCodes.TaxTableDataInvalid);
        }

        public TaxTableDocument Parse(Stream data)
        {
            throw new HuxleyServiceException(ExceptionCodes.TaxTableDataInvalid);
        }
    }
}
