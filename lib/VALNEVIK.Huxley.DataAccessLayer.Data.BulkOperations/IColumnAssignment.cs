namespace VALNEVIK.Huxley.DataAccessLayer.Data.BulkOperations
{
    /// <summary>
    /// A column that a set-based update writes.
    /// </summary>
    public interface IColumnAssignment<in T>
    {
        void Apply(T item);
    }
}
