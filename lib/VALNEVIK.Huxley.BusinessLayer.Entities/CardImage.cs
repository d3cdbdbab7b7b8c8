using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>The picture of a card: one row a card, the image file's bytes.</summary>
    public class CardImage : EntityBase, ISAPICardImage
    {
        public int CardId { get; set; }

        public byte[] ImageBinary { get; set; }

        [NotMapped]
        public byte[] Image
        {
            get { return ImageBinary; }
            set { ImageBinary = value; }
        }
    }
}
