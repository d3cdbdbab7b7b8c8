namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// One report of a report batch.
    /// </summary>
    public interface IReportBatchLine
    {
        int Id { get; }

        string ReportName { get; set; }

        int LineNumber { get; set; }
    }
}
