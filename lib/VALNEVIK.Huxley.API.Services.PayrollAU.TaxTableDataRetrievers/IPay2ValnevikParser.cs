using System.IO;

namespace VALNEVIK.Huxley.API.Services.PayrollAU.TaxTableDataRetrievers
{
    /// <summary>
    /// Reads a tax table document.
    /// </summary>
    public interface IPay2ValnevikParser
    {
        TaxTableDocument Parse(string data);

        TaxTableDocument Parse(Stream data);
    }
}
