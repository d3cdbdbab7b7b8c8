using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Presentation.API;
using VALNEVIK.Huxley.Presentation.API.PresentationEntities;

namespace VALNEVIK.Huxley.Services.Presentation
{
    /// <summary>
    /// The pick lists of the company file, read through its services.
    /// </summary>
    [RegisterProfiledType(typeof(IPresentationLookupService))]
    public class PresentationLookupService : IPresentationLookupService
    {
        public PresentationLookupService(ICompanyFile companyFile)
        {
            CompanyFile = companyFile;
        }

        public ICompanyFile CompanyFile { get; }

        public IEnumerable<IAccountLookup> GetAllAccountLookups()
        {
            return CompanyFile.Application.CreateService<IAccountService>(CompanyFile).GetAllItems()
                .Select(a => new AccountLookup
                {
                    Id = a.Id,
                    Identifier = a.Identifier,
                    AccountName = a.AccountName,
                    AccountType = a.AccountType,
                    ParentPtr = a.ParentAccountId
                })
                .ToList();
        }
    }
}
