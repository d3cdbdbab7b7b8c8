namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>Units moved out of a location at a unit cost, which the move brings into the other location.</summary>
    public interface IMoveItemTrack
    {
        double Quantity { get; set; }

        decimal UnitCost { get; set; }
    }
}
