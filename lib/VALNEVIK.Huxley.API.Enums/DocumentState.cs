namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// The state of a business document that decides whether a rule applies to it.
    /// </summary>
    public enum DocumentState
    {
        Void
    }
}
