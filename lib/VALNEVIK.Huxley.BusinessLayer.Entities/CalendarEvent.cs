using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CalendarEvent : EntityBase, ISAPICalendarEvent
    {
        public ISAPICalendarEvent Clone()
        {
            return CloneAs<ISAPICalendarEvent>();
        }
    }
}
