namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The activity of one month (and of its 13th period).
    /// </summary>
    public class PeriodActivity
    {
        public int Year { get; set; }

        public int Month { get; set; }

        public decimal Activity { get; set; }

        public decimal Activity13Period { get; set; }
    }
}
