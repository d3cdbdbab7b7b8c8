namespace VALNEVIK.Huxley.DataAccessLayer
{
    /// <summary>
    /// Makes a local company file; a SQLite file stands in for the engine's own file format.
    /// </summary>
    public class SQLExpressLocalDbCompanyFileManager : CompanyFileManager
    {
        public SQLExpressLocalDbCompanyFileManager(string filePath)
            : base(filePath)
        {
        }
    }
}
