using System.Collections.Generic;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// A parsed tax table document: its header, its tax scales and the text it was read from (which the
    /// company file keeps).
    /// </summary>
    public class TaxTableDocument
    {
        public TaxTableHeader Header { get; set; }

        public IList<TaxTableSetupObjectGroup> TaxTableSetUpObjects { get; } = new List<TaxTableSetupObjectGroup>();

        public string RawData { get; set; }
    }
}
