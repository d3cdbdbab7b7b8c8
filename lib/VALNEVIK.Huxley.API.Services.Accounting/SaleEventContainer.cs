using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>A sale to be processed (saved) with the receivables account it posts to.</summary>
    public class SaleEventContainer
    {
        public ISaleEvent SaleEvent { get; set; }

        public int AccountId { get; set; }
    }
}
