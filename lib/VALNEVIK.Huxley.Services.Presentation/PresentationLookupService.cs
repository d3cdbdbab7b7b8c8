/*
 * Builds the pick lists of a company file as lists of small lookup objects. Accounts and tax
 * tables come from services that the company file's application creates, and their fields are
 * copied one by one. Employee cards and card addresses are read from the card tables through a
 * unit of work that each call opens and disposes itself. Each method runs its query to a list
 * before returning, so the results stay usable after the unit of work is closed.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Presentation.API;
using VALNEVIK.Huxley.Presentation.API.PresentationEntities;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.Presentation
{
    /// <summary>
    /// The pick lists of the company file, read through its services (the cards from the company file's tables).
    /// </summary>
    [RegisterProfiledType(typeof(IPresentationLookupService))]
    public class PresentationLookupService : IPresentationLookupService
    {
        /// <summary>
        /// Nothing is read here; each lookup method reads afresh from this company file.
        /// </summary>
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
                    ParentPtr = a.ParentAccountId,
                    IsHeader = a.IsHeader
                })
                .ToList();
        }

        /// <summary>
        /// The employee cards with their current balance.
        /// </summary>
        public IEnumerable<ICardLookup> GetAllEmployeeLookups()
        {
            // The explicit casts throw InvalidCastException if the company file is not an
            // ISAPICompanyFile or the unit of work is not a HuxleyDataContext.
            using (var uow = (HuxleyDataContext)((ISAPICompanyFile)CompanyFile).GetNewUnitOfWork(true))
            {
                // Every balance row is loaded, then summed per card: a card with rows of 100 and
                // -30 gets 70.
                var balances = uow.GetTable<CardBalanceAndHistory>().ToList()
                    .GroupBy(b => b.CardId)
                    .ToDictionary(g => g.Key, g => g.Sum(b => b.CurrentBalance));
                // Only employee cards are returned; a card with no balance row gets a
                // CurrentBalance of 0.
                return uow.GetTable<Card>().Where(c => c.Type == CardType.Employee).ToList()
                    .Select(c => new CardLookup
                    {
                        Id = c.RecordID,
                        Type = c.Type,
                        Identifier = c.Identifier,
                        Name = c.Name,
                        Name2 = c.Name2,
                        CompanyName = c.CompanyName,
                        IsIndividual = c.IsIndividual,
                        IsVisible = c.IsVisible,
                        CurrentBalance = balances.TryGetValue(c.RecordID, out var balance) ? balance : 0m,
                        ForeignCurrencyId = c.AssignedCurrencyId
                    })
                    .Cast<ICardLookup>()
                    .ToList();
            }
        }

        /// <summary>
        /// The addresses of every card, by their index.
        /// </summary>
        public IEnumerable<ICardAddressLookup> GetAllCardAddressLookups()
        {
            // Cards of every type are included; a card with no address items gets an empty array.
            using (var uow = (HuxleyDataContext)((ISAPICompanyFile)CompanyFile).GetNewUnitOfWork(true))
            {
                // The final ToList runs inside the using block, so each card's AddressItems are
                // read and copied while the unit of work is still open.
                return uow.GetTable<Card>().ToList()
                    .Select(c => new CardAddressLookup
                    {
                        Id = c.RecordID,
                        Addresses = c.AddressItems.OrderBy(a => a.Index)
                            .Select(a => (ICardAddressSummary)new CardAddressSummary
                            {
                                // Addresses are sorted by ascending Index, so AddressIndex rises
                                // along each array.
                                AddressIndex = a.Index,
                                Street = a.Street,
                                City = a.City,
                                State = a.State,
                                PostalCode = a.PostalCode,
                                Country = a.Country
                            })
                            .ToArray()
                    })
                    .Cast<ICardAddressLookup>()
                    .ToList();
            }
        }

        /// <summary>
        /// Only the Id and Description of each tax table are kept.
        /// </summary>
        public IEnumerable<ITaxTableLookup> GetAllTaxTableLookups()
        {
            return CompanyFile.Application.CreateService<ITaxTableService>(CompanyFile).GetAllItems()
                .Select(t => (ITaxTableLookup)new TaxTableLookup { Id = t.Id, Description = t.Description })
                .ToList();
        }
    }
}
