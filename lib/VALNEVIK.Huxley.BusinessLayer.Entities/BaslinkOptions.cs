using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The business activity statement options of a company file (one record).
    /// </summary>
    public class BaslinkOptions : EntityBase, ISAPIBASLinkOptions
    {
        public double GSTFreeSalesRate { get; set; }

        public double GSTFreePurchasesRate { get; set; }

        public decimal GSTInstalmentAmount { get; set; }

        public double PAYGInstalmentRate { get; set; }

        public decimal PAYGInstalmentAmount { get; set; }

        public decimal FBTInstalmentAmount { get; set; }

        public ISAPIBASLinkOptions Clone()
        {
            return CloneAs<ISAPIBASLinkOptions>();
        }
    }
}
