namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    /// <summary>
    /// How an imported record fared.
    /// </summary>
    public enum ImportResultType
    {
        Succeeded,
        LevelWarning,
        SkippedLevel1Error
    }
}
