using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>The layout (voucher) a sale, purchase, order or quote is written in.</summary>
    public interface IEventVoucher
    {
        SaleLayoutType Layout { get; }

        /// <summary>Where the voucher was made (in the program, or outside it).</summary>
        VoucherOrigin Origin { get; }
    }
}
