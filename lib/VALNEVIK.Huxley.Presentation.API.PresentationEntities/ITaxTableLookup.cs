namespace VALNEVIK.Huxley.Presentation.API.PresentationEntities
{
    /// <summary>A tax table as a pick list shows it.</summary>
    public interface ITaxTableLookup
    {
        int Id { get; }

        string Description { get; }
    }
}
