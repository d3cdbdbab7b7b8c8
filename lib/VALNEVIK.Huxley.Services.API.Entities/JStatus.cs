namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>The entry status of a journal transaction.</summary>
    public enum JStatus
    {
        Normal = 0,
        Reversal = 1,
        Voided = 2
    }
}
