namespace VALNEVIK.Huxley.BusinessLayer.Entities.Interfaces
{
    /// <summary>A line of a draft sale; its Type (LineType) says which sale line it becomes.</summary>
    public interface IDraftSaleEventLineBase
    {
        int Type { get; set; }

        string Description { get; set; }
    }
}
