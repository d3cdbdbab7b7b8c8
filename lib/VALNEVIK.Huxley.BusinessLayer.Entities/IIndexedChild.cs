namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A child entity that its parent keeps by an index (a card's address 1 to 5, an employee's pay allocation).
    /// </summary>
    public interface IIndexedChild
    {
        int Index { get; set; }
    }
}
