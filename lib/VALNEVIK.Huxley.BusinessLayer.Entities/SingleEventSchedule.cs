using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A schedule that falls due once, on its due date.
    /// </summary>
    public class SingleEventSchedule : Schedule, ISAPISingleEventSchedule
    {
        public DateTime DueDate { get; set; }

        ISAPISingleEventSchedule ICloneable<ISAPISingleEventSchedule>.Clone()
        {
            return CloneAs<ISAPISingleEventSchedule>();
        }
    }
}
