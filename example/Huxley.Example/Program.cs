/*
 * Takes an optional folder argument, creates an Australian company file there when none exists,
 * then opens it, logs in as the administrator with an empty password and prints the user name, the
 * company name and each account's identifier and name. One Application creates every service:
 * creating the file passes no company file, and each later service gets the one opened file.
 * Success returns 0, and Main turns any exception into an error exit.
 */
using System;
using System.IO;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.CompanyFile;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;

namespace Huxley.Example
{
    /// <summary>
    /// Does the host's part: creates the Application, creates the company file in the folder given (or opens the
    /// one there), logs in as the administrator, and prints the company name and the accounts list.
    /// </summary>
    public static class Program
    {
        private const string FileName = "Company.hux";
        private const string Administrator = "Administrator";

        public static int Main(string[] args)
        {
            try
            {
                return Run(args);
            }
            catch (Exception e)
            {
                // Only the exception's type name and message reach standard error, and the exit
                // code is 1.
                Console.Error.WriteLine(e.GetType().Name + ": " + e.Message);
                return 1;
            }
        }

        private static int Run(string[] args)
        {
            // With no argument the current folder is used; CreateDirectory leaves an existing
            // folder as it is.
            var folder = Path.GetFullPath(args.Length > 0 ? args[0] : ".");
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, FileName);
            var application = new Application();
            if (!File.Exists(path))
            {
                var today = DateTime.Today;
                // The financial year ends in June and takes the year it ends in: a day in August
                // of year Y gives Y + 1, and a day in March gives Y.
                var financialYear = today.Month > 6 ? today.Year + 1 : today.Year;
                // ConversionMonth is 1 July of the year before, which is the first day of that
                // financial year.
                application.CreateService<ICompanyFileService>(null).CreateDatabase(new NewCompanyFileSettings
                {
                    FileLocation = CompanyFileLocation.LocalOnly,
                    DatabaseFileName = path,
                    Country = ComplianceRegion.AU,
                    ProductCode = (int)ProductCode.Huxley,
                    AccountsListType = (int)AccountsListType.FullGlobal,
                    CurrentFinancialYear = financialYear,
                    LastFinancialMonth = 6,
                    ConversionMonth = new DateTime(financialYear - 1, 7, 1),
                    CompanyName = "Example Company"
                });
                Console.WriteLine("Created " + path);
            }

            // The using block disposes the company file once all its services have run.
            using (var companyFile = application.GetCompanyFileWithFileKeyData(new Connection(path)))
            {
                var session = application.CreateService<ILoginService>(companyFile).Login(Administrator, string.Empty);
                Console.WriteLine("Logged in as " + session.User.UserName);
                Console.WriteLine("Company: " + application.CreateService<ICompanyService>(companyFile).GetCompany().CompanyName);
                Console.WriteLine("Accounts:");
                foreach (var account in application.CreateService<IAccountService>(companyFile).GetAllItems())
                {
                    Console.WriteLine("  " + account.Identifier + "  " + account.AccountName);
                }
            }
            return 0;
        }
    }
}
