/*
 * Hands out and maintains numbering sequences for business events such as sale invoices, quotes,
 * orders, returns and purchase orders. Each sequence record is loaded per event type through the
 * repository and holds a prefix, format, maximum value and last used number. For sales and
 * purchase types the next number is LastNumber + 1, wrapping to 1 past MaxValue. For sale invoices
 * and purchase orders with duplicate warnings enabled in company preferences, the next number is
 * found by asking the sale or purchase event service for the first unused id in growing batches.
 * Other methods seed or report the sales sequences from the most recent saved events, and adjust
 * the stored number from a given event id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.ServicesFactories;
using VALNEVIK.Huxley.Utilities.Sequences;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    [RegisterProfiledType(typeof (ISAPIIdentifierSequenceService), ProductCode.VALNEVIKBusinessProduct,
        ComplianceRegion.Default)]
    public class IdentifierSequenceService :
        IdentifierSequenceServiceBase<ISAPIIdentifierSequence, ISAPIIdentifierSequence>, ISAPIIdentifierSequenceService
    {
        /// <summary>
        /// Maps the three sales sequences that can be seeded from saved events to a repository
        /// lookup for the latest valid display id; its keys drive SeedSalesSequences and
        /// GetCurrentSalesSequenceNumbers. Sale returns are looked up through the sale event
        /// repository, the same one used for invoices.
        /// </summary>
        private Dictionary<IdentifierSequenceEventType, Func<IUnitOfWork, IEventIdentifier>>
            _sequencesType2lastNumberMethod;

        public IdentifierSequenceService(ICompanyFile cf) : base(cf)
        {
            _sequencesType2lastNumberMethod = new Dictionary<IdentifierSequenceEventType, Func<IUnitOfWork, IEventIdentifier>>
            {
                {IdentifierSequenceEventType.SaleReturnNumber, FindMostRecentInvoiceNumber},
                {IdentifierSequenceEventType.SaleQuoteNumber, FindMostRecentQuoteNumber},
                {IdentifierSequenceEventType.SaleOrderNumber, FindMostRecentOrderNumber}
            };
        }

        /// <summary>
        /// Creates a sequence item through the repository and gives it a fresh sequence number
        /// object from GetNewSequenceNumber.
        /// </summary>
        public ISAPIIdentifierSequence GetNewIdentifierSequence()
        {
            var retVal = Repository.GetNewItem();
            retVal.SequenceNumber = GetNewSequenceNumber();
            return retVal;
        }

        public ISAPISequenceNumber GetNewSequenceNumber()
        {
            return ((IIdentifierSequenceRepository) Repository).GetNewSequenceNumber();
        }

        public ISAPIIdentifierSequence GetItemByEventType(IdentifierSequenceEventType eventType)
        {
            // Opens its own unit of work, disposed once the lookup returns; the data session
            // overloads instead cast the caller's session to IUnitOfWork, so they need a session
            // that is one.
            using (var uow = (IUnitOfWork) CompanyFile.GetNewUnitOfWork())
                return GetItemByEventType(uow, eventType);
        }

        public ISAPIIdentifierSequence GetItemByEventType(IDataSession ds, IdentifierSequenceEventType eventType)
        {
            return ((IIdentifierSequenceRepository) Repository).GetItemByEventType((IUnitOfWork) ds, eventType);
        }

        public string GetNextFormattedValue(IdentifierSequenceEventType eventType)
        {
            using (var uow = (IUnitOfWork) CompanyFile.GetNewUnitOfWork())
                return GetNextFormattedValue(uow, eventType);
        }

        /// <summary>
        /// Previews the next id without storing it, since LastNumber is read but not changed. Sale
        /// invoices and purchase orders go through the duplicate-aware lookup; every other type
        /// simply formats LastNumber + 1, e.g. LastNumber 41 gives the formatted 42.
        /// </summary>
        public string GetNextFormattedValue(IDataSession ds, IdentifierSequenceEventType eventType)
        {
            var identifierSeq = GetItemByEventType(ds, eventType);

            //if service type then get the value from the service
            if (eventType == IdentifierSequenceEventType.SaleInvoiceNumber ||
                eventType == IdentifierSequenceEventType.PurchaseOrderNumber)
            {
                return GetFormattedValue(identifierSeq, GetSalePurchaseNextFormattedValue(ds, identifierSeq));
            }

            return GetFormattedValue(identifierSeq, identifierSeq.SequenceNumber.LastNumber + 1);
        }

        /// <summary>
        /// Returns the next number as a long. It starts at LastNumber + 1 and, only for sale
        /// invoices or purchase orders whose preferences warn on duplicates with a prompt to
        /// change, replaces it with the first id the event service reports as free.
        /// </summary>
        private long GetSalePurchaseNextFormattedValue(IDataSession ds, ISAPIIdentifierSequence identifierSeq)
        {
            var nextNumber = identifierSeq.SequenceNumber.LastNumber + 1;

            var preferences = ((ICompanyFile) CompanyFile).Application.CreateService<ICompanyPreferencesService>
                ((ICompanyFile) CompanyFile).GetPreferences();

            if (identifierSeq.SequenceType == IdentifierSequenceEventType.SaleInvoiceNumber)
            {
                var saleingSetting = preferences.DuplicateSaleWarningType;

                // Both the overall warning flag and one of the two prompt-to-change modes must be
                // set; any other setting keeps the plain LastNumber + 1.
                if (preferences.WarnDuplicateInvoice && (
                        saleingSetting == PreferencesWarnForDuplicateOnSaleAction.WarnBeforeSavingPromptToChange ||
                        saleingSetting == PreferencesWarnForDuplicateOnSaleAction.WarnAfterSavingPromptToChange))
                {
                    var saleEventService =
                        ((ICompanyFile) CompanyFile).Application.CreateService<ISAPISaleEventService>(
                            (ICompanyFile) CompanyFile);

                    nextNumber = GetNextAvailableEventId(
                        eventIds => saleEventService.GetFirstAvailableEventIdOrNull(eventIds), identifierSeq);
                }
            }
            else if (identifierSeq.SequenceType == IdentifierSequenceEventType.PurchaseOrderNumber)
            {
                var purchaseSetting = preferences.DuplicatePurchaseWarningType;

                if (preferences.WarnDuplicatePO && (
                        purchaseSetting == PreferencesWarnForDuplicateOnPurchasesAction.WarnBeforeSavingPromptToChange ||
                        purchaseSetting == PreferencesWarnForDuplicateOnPurchasesAction.WarnAfterSavingPromptToChange))
                {
                    var purchaseEventService =
                        ((ICompanyFile) CompanyFile).Application.CreateService<ISAPIPurchaseEventService>(
                            (ICompanyFile) CompanyFile);

                    nextNumber = GetNextAvailableEventId(
                        eventIds => purchaseEventService.GetFirstAvailableEventIdOrNull(eventIds), identifierSeq);
                }
            }

            // Wraps to 1 once past the maximum, e.g. MaxValue 99999 and LastNumber 99999 give
            // 100000, which becomes 1; this also applies to a number returned by the batch search.
            if (nextNumber > identifierSeq.MaxValue)
            {
                nextNumber = 1;
            }

            return nextNumber;
        }

        private long GetNextAvailableEventId(Func<List<string>, string> getNextEventIdFromService,
            ISAPIIdentifierSequence identifierSeq)
        {
            return FindNextAvailableEventIdInBatch(getNextEventIdFromService, identifierSeq);
        }

        private void UpdateSequenceNumber(IdentifierSequenceEventType eventType, int sequenceNumber)
        {
            using (var uow = (IUnitOfWork) CompanyFile.GetNewUnitOfWork())
            {
                GetItemByEventType(uow, eventType).SequenceNumber.LastNumber = sequenceNumber;
                uow.SubmitChanges();
            }
        }

        /// <summary>
        /// Walks forward from LastNumber in batches of formatted candidate ids, starting with 5 and
        /// doubling each round up to maxBatchSize (5, 10, 20, 40, 80, 100, 100 and so on). Each
        /// batch goes to the service callback, which returns the first id not in use or null. Each
        /// candidate comes from GetValidNextNumber applied to the previous number and the sequence
        /// maximum.
        /// </summary>
        private long FindNextAvailableEventIdInBatch(Func<List<string>, string> getNextEventId,
            ISAPIIdentifierSequence identifierSeq, int maxBatchSize = 100)
        {
            var idsToLookFor = new List<string>(maxBatchSize);

            var currentInterationCount = 5;

            string firstIDNotInUse = null;
            long nextNumber = identifierSeq.SequenceNumber.LastNumber;
            // Formatted id of LastNumber, where the search began; a batch that contains it again
            // stops the loop with no free id found.
            var formattedNextEventId = GetFormattedValue(identifierSeq, nextNumber);

            while (firstIDNotInUse == null)
            {
                idsToLookFor.Clear();

                for (var i = 0; i < currentInterationCount; i++)
                {
                    var number = GetValidNextNumber(nextNumber + 1, identifierSeq.MaxValue);
                    nextNumber = number;
                    idsToLookFor.Add(GetFormattedValue(identifierSeq, nextNumber));
                }

                if (idsToLookFor.Any(eid => eid == formattedNextEventId))
                    break;

                // A null answer means every id in this batch is taken, so the loop goes on from
                // the last candidate with a larger batch.
                firstIDNotInUse = getNextEventId(idsToLookFor);

                currentInterationCount = Math.Min(currentInterationCount * 2, maxBatchSize);
            }

            int firstNumberNotInUse;
            // The free id comes back as a formatted string and is used only if it parses as a
            // plain int; otherwise, including when the loop stopped with no free id, the result is
            // LastNumber + 1.
            if (!int.TryParse(firstIDNotInUse, out firstNumberNotInUse))
            {
                // If we cannot parse the firstNumberNotInUse, return the default next determined after
                // an exhaustive search through the list.
                return identifierSeq.SequenceNumber.LastNumber + 1;
            }

            return firstNumberNotInUse;
        }

        public string GetFormattedValue(IDataSession ds, IdentifierSequenceEventType eventType, int nextValue)
        {
            var item = GetItemByEventType(ds, eventType);

            return GetFormattedValue(item, nextValue);
        }

        /// <summary>
        /// Records an event id into its sequence within the caller's session without submitting;
        /// the id is parsed into prefix, format, maximum and sequence number.
        /// </summary>
        public void SetSequenceValue(IDataSession ds, IdentifierSequenceEventType eventType, string eventId)
        {
            var item = GetItemByEventType(ds, eventType);

            var eventIdParser = EventIdentifier.From(eventId);
            if (eventIdParser is CustomEventIdentifier)
            {
                // We don't want custom numbers changing the current next number
                return;
            }

            // Receive money ids only count when their prefix matches the sequence. Sale invoice,
            // quote, order and return sequences first take over the id's format, maximum and
            // prefix. Both paths then fall through to the purchase order case to store the number.
            // Payable types keep their sequence unchanged, as does any type not listed.
            switch (eventType)
            {
                case IdentifierSequenceEventType.SaleReceiveMoneyNumber:
                    if (!eventIdParser.IsAssociatedWith(item.Prefix)) return;
                    goto case IdentifierSequenceEventType.PurchaseOrderNumber;

                case IdentifierSequenceEventType.SaleInvoiceNumber:
                case IdentifierSequenceEventType.SaleQuoteNumber:
                case IdentifierSequenceEventType.SaleOrderNumber:
                case IdentifierSequenceEventType.SaleReturnNumber:
                    item.FormatSpecifier = eventIdParser.FormatSpecifier;
                    item.MaxValue = eventIdParser.MaxValue;
                    item.Prefix = eventIdParser.EventPrefix;
                    goto case IdentifierSequenceEventType.PurchaseOrderNumber;

                case IdentifierSequenceEventType.PayableBillNumber:
                case IdentifierSequenceEventType.PayableReturnNumber:
                case IdentifierSequenceEventType.PayablePaymentNumber:
                    // Cannot change prefix for Purchase
                    return;

                case IdentifierSequenceEventType.PurchaseOrderNumber:
                    item.SequenceNumber.LastNumber = eventIdParser.SequenceNumber;
                    break;
            }
        }

        /// <summary>
        /// Decrement the logical id iif the next id = the one decremented
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="eventType"></param>
        /// <param name="eventId">Formatted event identifier</param>
        public void SetSequenceValueIfEqualsLastNumber(IDataSession ds, IdentifierSequenceEventType eventType,
            string eventId)
        {
            var eventIdParser = EventIdentifier.From(eventId);
            if (eventIdParser is CustomEventIdentifier)
            {
                // We don't want custom numbers changing the current next number
                return;
            }

            var item = GetItemByEventType(ds, eventType);
            if (!eventIdParser.IsAssociatedWith(item.Prefix)) return;

            // The number steps back only when the given id is the last one issued, e.g. LastNumber
            // 42 and an id numbered 42 with a matching prefix give 41; an id numbered 40 leaves
            // the sequence alone.
            if (item.SequenceNumber.LastNumber == eventIdParser.SequenceNumber)
            {
                item.SequenceNumber.LastNumber--;
            }
        }

        public string IncrementAndReturnFormattedValue(IdentifierSequenceEventType eventType)
        {
            using (var uow = (IUnitOfWork) CompanyFile.GetNewUnitOfWork())
            {
                var retVal = IncrementAndReturnFormattedValue(uow, eventType);
                uow.SubmitChanges();
                return retVal;
            }
        }

        /// <summary>
        /// Advances and stores the sequence in the caller's session; the caller must submit it, as
        /// the parameterless overload does. Quotes, orders and returns share the sales and purchase
        /// path, so they wrap to 1 past MaxValue but never run the duplicate search, which is
        /// limited to invoices and purchase orders.
        /// </summary>
        public string IncrementAndReturnFormattedValue(IDataSession ds, IdentifierSequenceEventType eventType)
        {
            var identifierSeq = GetItemByEventType(ds, eventType);
            long nextNumber;
            if (eventType == IdentifierSequenceEventType.SaleInvoiceNumber ||
                eventType == IdentifierSequenceEventType.PurchaseOrderNumber ||
                eventType == IdentifierSequenceEventType.SaleQuoteNumber ||
                eventType == IdentifierSequenceEventType.SaleOrderNumber ||
                eventType == IdentifierSequenceEventType.SaleReturnNumber)
            {
                nextNumber = GetSalePurchaseNextFormattedValue(ds, identifierSeq);
                identifierSeq.SequenceNumber.LastNumber = nextNumber;
                return GetFormattedValue(identifierSeq, nextNumber);
            }
            else
            {
                // All other types take the number from GetValidNextNumber, applied to LastNumber +
                // 1 and the sequence maximum.
                nextNumber = GetValidNextNumber(identifierSeq.SequenceNumber.LastNumber + 1, identifierSeq.MaxValue);
                identifierSeq.SequenceNumber.LastNumber = nextNumber;
                return GetFormattedValue(identifierSeq, nextNumber);
            }
        }

        /// <summary>
        /// Aligns each sales sequence with the most recent valid id already saved for it. The found
        /// event's id is formatted, or, when no event is found, the sequence's own current value.
        /// SetSequenceValue then adopts its prefix, format, maximum and number. Changes are
        /// submitted after each type.
        /// </summary>
        public void SeedSalesSequences()
        {
            using (var uow = (IUnitOfWork) CompanyFile.GetNewUnitOfWork())
            {
                foreach (var eventType in _sequencesType2lastNumberMethod.Keys)
                {
                    var identifierSeq = GetItemByEventType(uow, eventType);
                    var eventIdentifier = _sequencesType2lastNumberMethod[eventType](uow);

                    string newSequenceID;
                    if (eventIdentifier != null)
                    {
                        newSequenceID =
                            $"{eventIdentifier.EventPrefix}{eventIdentifier.SequenceNumber.ToString(eventIdentifier.FormatSpecifier)}";
                    }
                    else
                    {
                        newSequenceID = identifierSeq.Prefix +
                                        identifierSeq.SequenceNumber.LastNumber.ToString(identifierSeq.FormatSpecifier);
                    }

                    SetSequenceValue(uow, eventType, newSequenceID);

                    uow.SubmitChanges();
                    uow.SubmitChanges();
                }
            }
        }

        private string SequenceIdentifierToNextDisplayID(ISAPIIdentifierSequence sequence)
        {
            return FormatDisplayID(sequence.Prefix, sequence.SequenceNumber.LastNumber + 1, sequence.FormatSpecifier);
        }

        private string EventIdentifierToNextDisplayID(IEventIdentifier sequence)
        {
            return FormatDisplayID(sequence.EventPrefix, sequence.SequenceNumber + 1, sequence.FormatSpecifier);
        }

        /// <summary>
        /// Falls back to 1 when the number has more digits than the format string has characters,
        /// e.g. format 00000 with 100000 gives 1, while 99999 stays as is.
        /// </summary>
        private string FormatDisplayID(string prefix, long number, string format)
        {
            number = IsNumberBiggerThanFormatSpecifier(number, format) ? 1 : number;
            return $"{prefix}{number.ToString(format)}";
        }

        private bool IsNumberBiggerThanFormatSpecifier(long number, string format)
        {
            return number.ToString().Length > format.Length;
        }

        /// <summary>
        /// Reports the next display id of each seeded sales sequence from the stored sequence
        /// values alone, without looking at saved events.
        /// </summary>
        public IDictionary<IdentifierSequenceEventType, string> GetCurrentSalesSequenceNumbers()
        {
            var sequenceType2LastNumberDic = new Dictionary<IdentifierSequenceEventType, string>();
            using (var uow = (IUnitOfWork) CompanyFile.GetNewUnitOfWork())
            {
                foreach (var eventType in _sequencesType2lastNumberMethod.Keys)
                {
                    var identifierSeq = GetItemByEventType(uow, eventType);

                    sequenceType2LastNumberDic.Add(eventType, SequenceIdentifierToNextDisplayID(identifierSeq));
                }
            }

            return sequenceType2LastNumberDic;
        }

        /// <summary>
        /// Reports the next display id from the latest saved event of each kind where one is found,
        /// falling back to the stored sequence when the lookup gives null; returns follow invoices,
        /// as in the seeding map.
        /// </summary>
        public IDictionary<IdentifierSequenceEventType, string> GetNextSalesSequenceNumbers()
        {
            var sequenceType2LastNumberDic = new Dictionary<IdentifierSequenceEventType, string>();
            using (var uow = (IUnitOfWork) CompanyFile.GetNewUnitOfWork())
            {
                foreach (var eventType in _sequencesType2lastNumberMethod.Keys)
                {
                    var identifierSeq = GetItemByEventType(uow, eventType);

                    IEventIdentifier mostRecentEvent = null;

                    if (eventType == IdentifierSequenceEventType.SaleReturnNumber)
                    {
                        mostRecentEvent = FindMostRecentInvoiceNumber(uow);
                    }
                    else if (eventType == IdentifierSequenceEventType.SaleOrderNumber)
                    {
                        mostRecentEvent = FindMostRecentOrderNumber(uow);
                    }
                    else if (eventType == IdentifierSequenceEventType.SaleQuoteNumber)
                    {
                        mostRecentEvent = FindMostRecentQuoteNumber(uow);
                    }

                    var nextEventID = mostRecentEvent == null
                        ? SequenceIdentifierToNextDisplayID(identifierSeq)
                        : EventIdentifierToNextDisplayID(mostRecentEvent);

                    sequenceType2LastNumberDic.Add(eventType, nextEventID);
                }
            }

            return sequenceType2LastNumberDic;
        }

        /// <summary>
        /// Each finder runs in the caller's unit of work against the repository for its event kind;
        /// callers treat a null result as no prior event.
        /// </summary>
        private IEventIdentifier FindMostRecentInvoiceNumber(IUnitOfWork uow)
        {
            var repsitory = (ISaleEventRepository) CompanyFile.RepositoryFactory.GetRepository<ISAPISaleEvent>();
            return repsitory.GetMostRecentValidDisplayID(uow);
        }

        private IEventIdentifier FindMostRecentQuoteNumber(IUnitOfWork uow)
        {
            var repository =
                (ISaleQuoteRepository) CompanyFile.RepositoryFactory.GetRepository<ISAPISaleQuote>();
            return repository.GetMostRecentValidDisplayID(uow);
        }

        private IEventIdentifier FindMostRecentOrderNumber(IUnitOfWork uow)
        {
            var repository =
                (ISaleOrderRepository) CompanyFile.RepositoryFactory.GetRepository<ISAPISaleOrder>();
            return repository.GetMostRecentValidDisplayID(uow);
        }
    }
}
