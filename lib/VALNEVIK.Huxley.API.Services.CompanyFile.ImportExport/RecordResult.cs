using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    /// <summary>
    /// What became of one record of an import done through the bridge, with the validation results of its save
    /// (the errors that refused it, or its warnings).
    /// </summary>
    public class RecordResult : IImportResult
    {
        public ImportResultType Type { get; set; }

        public IEnumerable<IValidationResult> ValidationResults { get; set; } = Enumerable.Empty<IValidationResult>();
    }
}
