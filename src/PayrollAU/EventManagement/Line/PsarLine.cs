namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Line
{
    // ReSharper disable once InconsistentNaming
    public abstract class PsarLine
    {
        /// <summary>
        /// Returns the complete fixed-width text of this record.
        /// </summary>
        public abstract string ToPsarFormat();
    }
}
