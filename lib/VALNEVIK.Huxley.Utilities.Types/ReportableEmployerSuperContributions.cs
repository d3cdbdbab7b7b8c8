namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: ReportableEmployerSuperContributions.</summary>
    public class ReportableEmployerSuperContributions
    {
        public ReportableEmployerSuperContributions(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }
}
