namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: WorkplaceGiving.</summary>
    public class WorkplaceGiving
    {
        public WorkplaceGiving(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }
}
