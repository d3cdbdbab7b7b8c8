using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class JobRegister : EntityBase, ISAPIJobRegister
    {
        public int Month { get; set; }

        public int Year { get; set; }

        public int AccountId { get; set; }

        public int JobId { get; set; }

        public ISAPIJobRegister Clone()
        {
            return CloneAs<ISAPIJobRegister>();
        }
    }
}
