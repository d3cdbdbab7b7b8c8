namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>Whom an employment termination payment made on death goes to.</summary>
    public enum DeathBenefitType
    {
        None = 0,
        Dependent = 1,
        NonDependent = 2,
        TaxDependent = 3
    }
}
