namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// What a schedule run reports: a transaction to be recorded by the user, or one recorded (which moves a
    /// periodic schedule on to its next due date).
    /// </summary>
    public enum AlertType
    {
        RequestPosting = 0,
        RequestPosted = 1,
        DisplayNotAuthorised = RequestPosted,
        Periodic = RequestPosted
    }
}
