namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line of an inventory event that posts no journal (a move between locations), with the job it is for.</summary>
    public interface INonFinancialInventoryEventLine : IBusinessObjectLine
    {
        int? JobId { get; set; }
    }
}
