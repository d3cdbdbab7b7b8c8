using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Personal : Card, IPersonal
    {
        public Personal()
        {
            Type = CardType.Personal;
        }
    }
}
