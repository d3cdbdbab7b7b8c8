namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    /// <summary>
    /// Reports how far an import has got (percent).
    /// </summary>
    public delegate void ImportProgress(object sender, int percentComplete);
}
