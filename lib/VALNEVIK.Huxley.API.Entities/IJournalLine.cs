namespace VALNEVIK.Huxley.API.Entities
{
    public interface IJournalLine
    {
    }
}
