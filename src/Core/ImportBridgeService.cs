/*
 * Runs a file import against a company file for a connection. It opens the company file, logs in
 * as the system user and passes the stream to the import helper service, which returns one result
 * per record.
 */
using System.IO;
using System.Collections.Generic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Helpers.ImportExportService;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Core
{
    [RegisterProfiledType(typeof(IImportBridgeService), ProductCode.WildCard)]
    public class ImportBridgeService : ServiceBase, IImportBridgeService
    {
        public ImportBridgeService(IApplication application) 
            : base(application) { }

        public IEnumerable<RecordResult> Import(IConnection connection, ImportSettings settings, ImportExportFormat fileFormat, Stream importData)
        {
            using (ICompanyFile companyFile = Application.GetCompanyFileWithFileKeyData(connection))
            {
                if (!companyFile.LoginSystemUser("(SYSTEM)"))
                    throw new HuxleySecurityException(ExceptionCodes.CompanyFileLoginFailure);

                IImportHelperService importHelperService =
                    Application.CreateService<IImportHelperService>(companyFile);

                // ToList runs the whole import while the company file is still open, so no lazy
                // sequence is read after the using block disposes it. The first line of the data
                // is treated as a header.
                return importHelperService.Import(importData, fileFormat, ImportExportFirstLine.Header, settings, null, null, null).ToList();
            }
        }
    }
}
