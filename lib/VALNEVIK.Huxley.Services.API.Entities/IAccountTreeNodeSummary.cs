namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface IAccountTreeNodeSummary
    {
        int Id { get; }
    }
}
