using System;
namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// The header of a tax table document: its version and the oldest product version that may load it.
    /// </summary>
    public class TaxTableHeader
    {
        public TaxTableVersion TaxTableVersion { get; set; }

        public Version MinProductVersion { get; set; }
    }
}
