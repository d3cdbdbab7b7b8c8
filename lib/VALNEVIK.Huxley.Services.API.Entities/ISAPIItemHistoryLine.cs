namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIItemHistoryLine
    {
    }
}
