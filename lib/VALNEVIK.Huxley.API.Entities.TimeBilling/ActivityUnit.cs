namespace VALNEVIK.Huxley.API.Entities.TimeBilling
{
    /// <summary>
    /// Whether an activity is counted in hours or in other units.
    /// </summary>
    public enum ActivityUnit
    {
        Hourly = 0,
        NonHourly = 1
    }
}
