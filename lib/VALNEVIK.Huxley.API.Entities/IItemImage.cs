namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The picture of an item.
    /// </summary>
    public interface IItemImage
    {
        int ItemId { get; set; }

        byte[] ItemImage { get; set; }
    }
}
