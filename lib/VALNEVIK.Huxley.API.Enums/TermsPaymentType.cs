namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>When a balance falls due under credit terms.</summary>
    public enum TermsPaymentType
    {
        CashOnDelivery,
        PrepaidInAdvance,
        InAGivenNumberOfDays,
        OnADayOfTheMonth,
        DaysAfterEndOfThisMonth,
        DaysAfterEndOfNextMonth
    }
}
