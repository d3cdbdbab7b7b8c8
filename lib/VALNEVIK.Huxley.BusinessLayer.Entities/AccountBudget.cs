using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class AccountBudget : EntityBase, ISAPIAccountBudget
    {
        public ISAPIAccountBudget Clone()
        {
            return CloneAs<ISAPIAccountBudget>();
        }
    }
}
