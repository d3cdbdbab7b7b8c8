using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The picture of an item, one for each item.
    /// </summary>
    public class ItemImage : EntityBase, ISAPIItemImage
    {
        public int ItemId { get; set; }

        public byte[] ImageBinary { get; set; }

        byte[] VALNEVIK.Huxley.API.Entities.IItemImage.ItemImage
        {
            get { return ImageBinary; }
            set { ImageBinary = value; }
        }
    }
}
