namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>What happened to an account, as told to the outside by an account event.</summary>
    public enum AccountEventAction
    {
        Create,
        Update,
        Delete
    }
}
