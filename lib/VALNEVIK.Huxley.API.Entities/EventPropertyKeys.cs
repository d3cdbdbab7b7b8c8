namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>The names of the screen settings kept with an event (its Properties).</summary>
    public static class EventPropertyKeys
    {
        public const string IsTaxInclusiveOnScreen = "IsTaxInclusiveOnScreen";

        public const string CanApplyBPay = "CanApplyBPay";

        public const string CanApplySurcharge = "CanApplySurcharge";

        public const string Layout = "Layout";
    }
}
