namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line of a purchase in the professional layout.</summary>
    public interface IPurchaseEventProfessionalLine : IPurchaseEventLine
    {
    }
}
