namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A record that keeps the values it was read with (its Tracked... properties); the data context tells it when
    /// it has been read.
    /// </summary>
    public interface IOriginalValueTracking
    {
        void AcceptOriginalValues();
    }
}
