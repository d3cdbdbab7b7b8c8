namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// An action that creates a transaction from a template (or prompts the user to).
    /// </summary>
    public interface ICreateFromTemplateAction : IAction
    {
        int TemplateId { get; set; }

        bool NotifyUser { get; set; }

        int NotifyUserId { get; set; }

        bool UseCustomNumber { get; set; }

        string CustomNumber { get; set; }
    }
}
