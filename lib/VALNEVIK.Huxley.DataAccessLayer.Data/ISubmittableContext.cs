namespace VALNEVIK.Huxley.DataAccessLayer.Data
{
    /// <summary>A data session whose changes can be written to the company file.</summary>
    public interface ISubmittableContext
    {
        bool SubmitChanges();
    }
}
