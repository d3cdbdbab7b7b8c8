/*
 * Gathers everything one session needs into a LookupContext: the employee payment summaries, the
 * payroll details those summaries point to, employee cards joined with their addresses, and all
 * tax table lookups. CreateContext is the only way to build one because the constructor is
 * private. It loads the summaries first, optionally narrows them to the selected ids, and then
 * fetches the details by the ids the kept summaries carry. The card sequence is a deferred join,
 * so the join and the address dictionaries are rebuilt each time Cards is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU.EventManagement;
using VALNEVIK.Huxley.Presentation.API;
using VALNEVIK.Huxley.Presentation.API.PresentationEntities;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Collections;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement
{
    public class ERSDataTemplateFieldNames
    {
        public const string CDEPPayments = "CDEP Salary or Wages";
        public const string LumpSumPaymentsE = "Lump Sum Payments E";
    }

    /// <summary>
    /// The public setters still let callers swap any of the four collections after CreateContext
    /// has filled them.
    /// </summary>
    public class LookupContext
    {
        private LookupContext(
                IEnumerable<CardItem> cards,
                IEnumerable<IEmployeePayrollDetails> details,
                IEnumerable<IEmployeePaymentSummary> summaries,
                IEnumerable<ITaxTableLookup> taxTables
                ) {
            Cards = cards;
            Details = details;
            Summaries = summaries;
            TaxTables = taxTables;
        }

        public IEnumerable<CardItem> Cards { get; set; }
        public IEnumerable<IEmployeePayrollDetails> Details { get; set; }
        public IEnumerable<IEmployeePaymentSummary> Summaries { get; set; }
        public IEnumerable<ITaxTableLookup> TaxTables { get; set; }

        public static LookupContext CreateContext(
            IEmployeePaymentSummaryService summaryService,
            IEmployeePayrollDetailsService detailsService,
            IPresentationLookupService lookupService,
            int sessionId,
            List<int> selectedEmployeePaymentSummary = null)
        {
            // Both the optional filter and the detail lookup below work from the summaries fetched
            // here.
            var employeePaymentSummaries = summaryService.GetEmployeePaymentSummaries(sessionId).ToListWithCheck();

            // A null list keeps every summary. For a session with summaries 1, 2 and 3 and a
            // selection of [2, 9], only summary 2 is kept, and 9 is ignored. An empty list keeps
            // none, so no details are requested.
            if (selectedEmployeePaymentSummary != null)
            {
                employeePaymentSummaries = employeePaymentSummaries.Where(x => selectedEmployeePaymentSummary.Contains(x.Id)).ToList();
            }
            // This runs after filtering, so details are fetched only for the summaries that
            // remain.
            var employeePayrolls = GetEmployeePayrollDetails(detailsService, employeePaymentSummaries);
            var taxTables = lookupService.GetAllTaxTableLookups();

            return new LookupContext(
                    GetCardItems(lookupService),
                    employeePayrolls,
                    employeePaymentSummaries,
                    taxTables);
        }
        
        /// <summary>
        /// Gets the employee payroll details in batches of a maximum of 200 at a time
        /// </summary>
        /// <param name="detailsService"></param>
        /// <param name="employeePaymentSummaries"></param>
        /// <returns></returns>
        private static IEnumerable<IEmployeePayrollDetails> GetEmployeePayrollDetails(IEmployeePayrollDetailsService detailsService, IEnumerable<IEmployeePaymentSummary> employeePaymentSummaries)
        {
            // For example, 450 ids go out as batches of 200, 200 and 50, which makes three service
            // calls.
            int maxBatchSize = 200;
            // Ids are not de-duplicated, so two summaries that share a details id send that id
            // twice.
            var employeePayrollDetailsIds = employeePaymentSummaries.Select(x => x.EmployeePayrollDetailsId).ToList();
            var result = new List<IEmployeePayrollDetails>();

            foreach (var split in employeePayrollDetailsIds.Split(maxBatchSize))
            {
                // Results are appended in batch order.
                result.AddRange(detailsService.GetMultipleItemsById(split));
            }

            return result;
        }

        private static IEnumerable<CardItem> GetCardItems(IPresentationLookupService presentationService)
        {
            // Both lookups are fetched eagerly here, while the join below runs only when the
            // result is enumerated.
            var cards = presentationService.GetAllEmployeeLookups();
            var cardAddresses = presentationService.GetAllCardAddressLookups();

            // This is an inner join, so a card with no matching address lookup is dropped. An id
            // that appears twice in the address lookups yields two card items. ToDictionary throws
            // ArgumentException if two addresses of one card share an AddressIndex.
            return
                (from card in cards
                 join address in cardAddresses on card.Id equals address.Id
                 select new CardItem
                 {
                     Id = card.Id,
                     Addresses = address.Addresses,
                     CardAddresses = address.Addresses.ToDictionary(x => x.AddressIndex, x => x),
                     CompanyName = card.CompanyName,
                     Name = card.Name,
                     Name2 = card.Name2,
                     Type = card.Type,
                     CurrentBalance = card.CurrentBalance,
                     ForeignCurrencyId = card.ForeignCurrencyId,
                     Identifier = card.Identifier,
                     IsIndividual = card.IsIndividual,
                     IsVisible = card.IsVisible,
                     ChangeCtr = card.ChangeCtr
                 });
        }

        /// <summary>
        /// GetCardItems never sets Abn or TaxIdNumber, so those stay null on items built here.
        /// </summary>
        public class CardItem: ICardAddressLookup
        {
            public virtual int Id { get; set; }
            public byte[] ChangeCtr { get; set; }
            public ICardAddressSummary[] Addresses { get; set; }
            public IDictionary<int, ICardAddressSummary> CardAddresses { get; set; }
            public CardType Type { get; set; }
            public string Name { get; set; }
            public string Name2 { get; set; }
            public string CompanyName { get; set; }
            public string Identifier { get; set; }
            public string Abn { get; set; }
            public string TaxIdNumber { get; set; }
            public bool IsVisible { get; set; }
            public bool IsIndividual { get; set; }
            public decimal CurrentBalance { get; set; }
            public int? ForeignCurrencyId { get; set; }
        }
    }
}
