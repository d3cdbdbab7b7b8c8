namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// A named value that a rule's test reads (a bound, a pattern...).
    /// </summary>
    public class RuleParameter
    {
        public RuleParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }
    }
}
