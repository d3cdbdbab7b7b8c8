using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using VALNEVIK.Huxley.BusinessLayer.Entities;

namespace VALNEVIK.Huxley.DataAccessLayer
{
    /// <summary>
    /// An item's inventoried, purchased and sold parts each belong to one item (they keep its id), and go with it.
    /// </summary>
    public class ItemConfiguration : IEntityTypeConfiguration<Item>
    {
        public void Configure(EntityTypeBuilder<Item> builder)
        {
            builder.HasOne(i => i.InventoriedItem).WithOne().HasForeignKey<InventoriedItem>(p => p.ItemId);
            builder.HasOne(i => i.PurchasedItem).WithOne().HasForeignKey<PurchasedItem>(p => p.ItemId);
            builder.HasOne(i => i.SoldItem).WithOne().HasForeignKey<SoldItem>(p => p.ItemId);
        }
    }
}
