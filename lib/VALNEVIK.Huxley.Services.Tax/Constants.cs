namespace VALNEVIK.Huxley.Services.Tax
{
    /// <summary>
    /// Keys under which the tax transaction builders register (a tax code's CalculationMethod names one).
    /// </summary>
    public static class Constants
    {
        public static class Key
        {
            public static class TaxTransactionBuilderKey
            {
                public const string BasicProportional = "BasicProportional";
                public const string BasicConsolidated = "BasicConsolidated";
                public const string ConsolidatedPostEvent = "ConsolidatedPostEvent";
            }
        }
    }
}
