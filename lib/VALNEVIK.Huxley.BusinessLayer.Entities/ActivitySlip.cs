using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// ActivitySlip
    /// </summary>
    public class ActivitySlip : EntityBase, ISAPIActivitySlip
    {
        public ISAPIActivitySlip Clone()
        {
            return CloneAs<ISAPIActivitySlip>();
        }
    }
}
