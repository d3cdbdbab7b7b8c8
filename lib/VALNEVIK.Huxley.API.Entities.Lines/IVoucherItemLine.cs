namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>An item line of a sale, purchase, order or quote (it must name its item).</summary>
    public interface IVoucherItemLine : IItemLine
    {
    }
}
