namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A link from a schedule to one of the actions it runs.
    /// </summary>
    public class ScheduleAction : EntityBase
    {
        public int ScheduleId { get; set; }

        public Schedule Schedule { get; set; }

        public int ActionId { get; set; }
    }
}
