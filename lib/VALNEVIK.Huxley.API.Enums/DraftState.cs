namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>Where a draft stands: still a draft, made into its entity (finalised), or deleted.</summary>
    public enum DraftState
    {
        Draft,
        Finalised,
        Deleted
    }
}
