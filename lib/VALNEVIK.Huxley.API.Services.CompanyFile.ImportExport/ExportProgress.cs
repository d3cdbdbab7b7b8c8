namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    /// <summary>
    /// Reports how far an export has got.
    /// </summary>
    public delegate void ExportProgress(object sender, ExportProgressEventArgs args);
}
