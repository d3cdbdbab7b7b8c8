using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.BusinessLayer.Entities.Interfaces
{
    /// <summary>The sale layouts a draft is mapped by (the sale layout types).</summary>
    public static class ItemLayout
    {
        public const int Service = (int)SaleLayoutType.Service;

        public const int Item = (int)SaleLayoutType.Item;
    }
}
