namespace VALNEVIK.Huxley.API.Core.Validation
{
    /// <summary>
    /// The kind of a rule, under the names the rule collections give it. Every kind runs whenever its object is
    /// validated; RuleBreakStopsValidation also ends the validation of the object when the rule breaks.
    /// </summary>
    public enum RuleType
    {
        Default = 0,
        None,
        NONE,
        Always,
        Generic,
        Standard,
        Normal,
        Traditional,
        Rule,
        Validation,
        FieldValidation,
        Field,
        Mandatory,
        Syntax,
        Invariant,
        INVARIENT,
        DataIntegrityRule,
        Database,
        IO,
        Error,
        Client,
        ServerOnly,
        ServiceLevel,
        Save,
        SaveOnly,
        SaveValidation,
        ForcedValidation,
        Financial,
        ACCOUNT,
        ACCOUNT_RIGHT,
        BillRule,
        InvoiceRule,
        SpendMoney,
        RuleBreakStopsValidation
    }
}
