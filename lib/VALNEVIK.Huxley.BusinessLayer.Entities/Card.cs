using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Card : EntityBase, ISAPICard
    {
        public CardType Type { get; set; }

        public ISAPICard Clone()
        {
            return CloneAs<ISAPICard>();
        }
    }
}
