using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class JobBudget : EntityBase, ISAPIJobBudget
    {
        public ISAPIJobBudget Clone()
        {
            return CloneAs<ISAPIJobBudget>();
        }
    }
}
