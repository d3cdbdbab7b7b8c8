using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An activity transaction of the company file.
    /// </summary>
    public class ActivityTransaction : EntityBase, ISAPIActivityTransaction
    {
        public ISAPIActivityTransaction Clone()
        {
            return CloneAs<ISAPIActivityTransaction>();
        }
    }
}
