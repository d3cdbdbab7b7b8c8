using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The business activity statement options of a company file (one record).
    /// </summary>
    public class BaslinkOptions : EntityBase, IBASLinkOptions
    {
        public double GSTFreeSalesRate { get; set; }

        public double GSTFreePurchasesRate { get; set; }

        public decimal GSTInstalmentAmount { get; set; }

        public double PAYGInstalmentRate { get; set; }

        public decimal PAYGInstalmentAmount { get; set; }

        public decimal FBTInstalmentAmount { get; set; }
    }
}
