using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An activity slip transaction of the company file.
    /// </summary>
    public class ActivitySlipTransaction : EntityBase, ISAPIActivitySlipTransaction
    {
        public ISAPIActivitySlipTransaction Clone()
        {
            return CloneAs<ISAPIActivitySlipTransaction>();
        }
    }
}
