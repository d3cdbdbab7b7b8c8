namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// What a business rule is checking: the rule's descriptor and the property it looks at.
    /// </summary>
    public class BusinessRuleArgs
    {
    }
}
