namespace VALNEVIK.Huxley.Services.API.Configuration
{
    /// <summary>
    /// A value a business rule is set with.
    /// </summary>
    public class BRVRuleParameter
    {
        public string Name { get; set; }

        public object Value { get; set; }
    }
}
