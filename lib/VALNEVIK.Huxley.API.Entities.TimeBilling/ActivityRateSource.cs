namespace VALNEVIK.Huxley.API.Entities.TimeBilling
{
    /// <summary>
    /// Where an activity's default rate comes from: the activity itself, or the billing rate of the employee's or
    /// the customer's card.
    /// </summary>
    public enum ActivityRateSource
    {
        Activity = 0,
        Employee = 1,
        Customer = 2
    }
}
