namespace VALNEVIK.Huxley.BusinessLayer.Core
{
    /// <summary>
    /// A data session that may answer reads from what it has already read.
    /// </summary>
    public interface ICacheableContext
    {
        bool CachingEnabled { get; set; }
    }
}
