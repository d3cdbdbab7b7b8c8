using System.Globalization;

namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// The culture a company file's data is written in.
    /// </summary>
    public interface ICompanyFileCulture
    {
        CultureInfo CultureInfo { get; }
    }
}
