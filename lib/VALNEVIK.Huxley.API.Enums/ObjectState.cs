namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// Where a domain object stands against its stored copy.
    /// </summary>
    public enum ObjectState
    {
    }
}
