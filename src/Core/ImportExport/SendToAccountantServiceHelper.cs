/*
 * Packs send-to-accountant files into a zip archive, removes the loose copies, and builds default
 * settings for the feature. CompressFiles and CompressReports follow the same path: check which
 * known files exist under path, add those to a ZipAgent when save is true, delete any archive
 * already at the target name, zip, then delete all known files whether or not an archive was made.
 * GetNewSendToAccountantSettings picks InformationRequired by compliance region, and that option
 * selects which file set CompressFiles packs.
 */
using System.Collections.Generic;
using System.IO;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Helpers.ImportExportService;
using VALNEVIK.Huxley.API.Services.Helpers.SendToAccountant;
using VALNEVIK.Huxley.API.Services.SendToAccountant;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.VersionIndependent.Utilities;

namespace VALNEVIK.Huxley.Services.Core.ImportExport
{
    /// <summary>
    /// Registered as the ISendToAccountantServiceHelper implementation for the Standard product
    /// code with no particular compliance region.
    /// </summary>
    [RegisterProfiledType(typeof(ISendToAccountantServiceHelper), ProductCode.Standard, ComplianceRegion.Unspecified)]
    public class SendToAccountantServiceHelper : Service, ISendToAccountantServiceHelper
    {
        public SendToAccountantServiceHelper(ICompanyFile companyFile) : base(companyFile)
        {
        }

        public void CompressFiles(SendToAccountantOption option, string path, string myeFileName, bool save)
        { 
            IList<string> files = new List<string>();
            // Existence is checked once up front; the switch relies on these flags rather than
            // checking again.
            var extractFileExist = File.Exists(Path.Combine(path, "EXTRACT.INF"));
            var baslinkFileExist = File.Exists(Path.Combine(path, "BASLINK.TXT"));
            var backupFileExist = File.Exists(Path.Combine(path, "MYOBAO.TXT"));
            if (save)
            {
                // Each option adds only files that exist, in a fixed order. BasData leaves out
                // MYOBAO.TXT, Unspecified leaves out BASLINK.TXT, BasAndGlData takes all three,
                // and any other option adds nothing.
                switch (option)
                {
                    case SendToAccountantOption.BasData:
                        if(baslinkFileExist)
                        {
                            files.Add(Path.Combine(path, "BASLINK.TXT"));
                        }
                        if (extractFileExist)
                        {
                            files.Add(Path.Combine(path, "EXTRACT.INF"));
                        }
                        break;
                    case SendToAccountantOption.BasAndGlData:
                        if (backupFileExist)
                        {
                            files.Add(Path.Combine(path, "MYOBAO.TXT"));
                        }
                        if (baslinkFileExist)
                        {
                            files.Add(Path.Combine(path, "BASLINK.TXT"));
                        }
                        if (extractFileExist)
                        {
                            files.Add(Path.Combine(path, "EXTRACT.INF"));
                        }
                        break;
                    case SendToAccountantOption.Unspecified:
                        if (backupFileExist)
                        {
                            files.Add(Path.Combine(path, "MYOBAO.TXT"));
                        }
                        if (extractFileExist)
                        {
                            files.Add(Path.Combine(path, "EXTRACT.INF"));
                        }
                        break;
                }

                ZipAgent zipAgent = new ZipAgent();
                zipAgent.FileNames.AddRange(files);

                // Removes any file already at the target so zipping starts with nothing at that
                // path.
                if (File.Exists(myeFileName))
                {
                    File.Delete(myeFileName);
                }
                zipAgent.Zip(myeFileName);
            }
            // Runs even when save is false, so the working files go in both cases; File.Delete
            // does not throw for a file that is absent.
            File.Delete(Path.Combine(path, "EXTRACT.INF"));
            File.Delete(Path.Combine(path, "MYOBAO.TXT"));
            File.Delete(Path.Combine(path, "BASLINK.TXT"));
        }

        public void CompressReports(string path, string zipFileName, bool save)
        {
            // Report names depend on region: Australia gives the "Tax" prefix and any other region
            // "GST", so Australia looks for "Tax Amount Variance - Sales.pdf" and others for "GST
            // Amount Variance - Sales.pdf". It is set before the save branch because the cleanup
            // below needs it too.
            var gstTax = CompanyFile.ProductProfile.ComplianceRegion == ComplianceRegion.Australia ? "Tax" : "GST";
            if (save)
            {
                IList<string> files = new List<string>();
                if (File.Exists(Path.Combine(path, "Receivables Reconciliation.pdf")))
                {
                    files.Add(Path.Combine(path, "Receivables Reconciliation.pdf"));
                }

                if (File.Exists(Path.Combine(path, "Payables Reconciliation.pdf")))
                {
                    files.Add(Path.Combine(path, "Payables Reconciliation.pdf"));
                }

                if (File.Exists(Path.Combine(path, "Inventory Value Reconciliation Exceptions.pdf")))
                {
                    files.Add(Path.Combine(path, "Inventory Value Reconciliation Exceptions.pdf"));
                }

                if (File.Exists(Path.Combine(path, $"{gstTax} Code Exceptions [Invoice Transactions].pdf")))
                {
                    files.Add(Path.Combine(path, $"{gstTax} Code Exceptions [Invoice Transactions].pdf"));
                }

                if (File.Exists(Path.Combine(path, $"{gstTax} Code Exceptions [Cash Transactions].pdf")))
                {
                    files.Add(Path.Combine(path, $"{gstTax} Code Exceptions [Cash Transactions].pdf"));
                }

                if (File.Exists(Path.Combine(path, $"{gstTax} Amount Variance - Sales.pdf")))
                {
                    files.Add(Path.Combine(path, $"{gstTax} Amount Variance - Sales.pdf"));
                }

                if (File.Exists(Path.Combine(path, $"{gstTax} Amount Variance - Purchases.pdf")))
                {
                    files.Add(Path.Combine(path, $"{gstTax} Amount Variance - Purchases.pdf"));
                }

                if (File.Exists(Path.Combine(path, "Reconciliation Report.pdf")))
                {
                    files.Add(Path.Combine(path, "Reconciliation Report.pdf"));
                }

                // Reports missing from path are skipped, so the archive can hold fewer than the
                // eight named here.
                ZipAgent zipAgent = new ZipAgent();
                zipAgent.FileNames.AddRange(files);

                if (File.Exists(zipFileName))
                {
                    File.Delete(zipFileName);
                }
                
                zipAgent.Zip(zipFileName);
            }
            // The same unconditional cleanup as CompressFiles, using the eight names above.
            File.Delete(Path.Combine(path, "Receivables Reconciliation.pdf"));
            File.Delete(Path.Combine(path, "Payables Reconciliation.pdf"));
            File.Delete(Path.Combine(path, "Inventory Value Reconciliation Exceptions.pdf"));
            File.Delete(Path.Combine(path, $"{gstTax} Code Exceptions [Invoice Transactions].pdf"));
            File.Delete(Path.Combine(path, $"{gstTax} Code Exceptions [Cash Transactions].pdf"));
            File.Delete(Path.Combine(path, $"{gstTax} Amount Variance - Sales.pdf"));
            File.Delete(Path.Combine(path, $"{gstTax} Amount Variance - Purchases.pdf"));
            File.Delete(Path.Combine(path, "Reconciliation Report.pdf"));
        }

        public ISendToAccountantSettings GetNewSendToAccountantSettings()
        {
            // The settings are cast to IIntCompanySettings to read AOAccountantId; a settings
            // object that does not implement it throws InvalidCastException.
            var companySettingsService = CompanyFile.Application.CreateService<ICompanySettingsService>(CompanyFile);
            // InformationRequired defaults to BasAndGlData for Australia and Unspecified for any
            // other region, two of the cases CompressFiles handles; SelectedFY comes from the
            // company's current fiscal year.
            return new SendToAccountantSettings(CompanyFile)
            {
                LinkAccountantCardId = ((IIntCompanySettings)companySettingsService.GetSettings()).AOAccountantId,
                InformationRequired = CompanyFile.ProductProfile.ComplianceRegion == ComplianceRegion.Australia
                    ? SendToAccountantOption.BasAndGlData : SendToAccountantOption.Unspecified,
                Is13Period = true,
                SelectedFY = CompanyFile.AccountingProperties.CurrentFiscalYear,
                StartReportingMonth = 11,
                EndReportingMonth = 11,
                Subject = $"VALNEVIK Export Data from {CompanyFile.Company.CompanyName}."
            };
        }
    }
}
