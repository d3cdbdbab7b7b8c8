namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// The test of a rule: true when the object keeps the rule; a breach may set the code and parameters of
    /// e.Result.
    /// </summary>
    public delegate bool BusinessRuleHandler(object businessObject, BusinessRuleArgs e);
}
