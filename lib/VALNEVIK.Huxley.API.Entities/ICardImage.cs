namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>The picture of a card (the image file's bytes).</summary>
    public interface ICardImage
    {
        int CardId { get; }

        byte[] Image { get; set; }
    }
}
