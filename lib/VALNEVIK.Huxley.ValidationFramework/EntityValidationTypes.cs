namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// When a rule test applies.
    /// </summary>
    public enum EntityValidationTypes
    {
        General,
        New,
        Save
    }
}
