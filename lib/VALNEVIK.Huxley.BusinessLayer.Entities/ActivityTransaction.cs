using System;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// ActivityTransaction
    /// </summary>
    public class ActivityTransaction : EntityBase, ISAPIActivityTransaction
    {
        public ISAPIActivityTransaction Clone()
        {
            return CloneAs<ISAPIActivityTransaction>();
        }
    }
}
