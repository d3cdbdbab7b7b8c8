/*
 * Tests the smaller list services of a company file: price levels, units of measure, comments,
 * payment methods, custom lists, forms and reports, calendar events, the user audit, bank feed
 * transactions and the in-tray. Most tests save through a service and read back. Seed instead
 * writes entities straight to HuxleyDataContext in one submitted unit of work, for records such as
 * forms, reports and bank feed rows. Services are resolved afresh on each Service call, and all
 * tests share one TestCompanyFile.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.BankFeeds;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Entities
{
    public class ListServiceJobsTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public ListServiceJobsTests(TestCompanyFile file)
        {
            _file = file;
        }

        private T Service<T>() where T : class
        {
            return _file.Application.CreateService<T>(_file.CompanyFile);
        }

        /// <summary>
        /// All records go in through one AddRange and one SubmitChanges. The bank feed test reads
        /// transaction.RecordID after seeding, so the caller's instances are the ones used.
        /// </summary>
        private void Seed(params EntityBase[] records)
        {
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                uow.AddRange(records);
                uow.SubmitChanges();
            }
        }

        [Fact]
        public void PriceLevel_IsFoundByIndex_AndASystemLevelIsNotDeleted()
        {
            var service = Service<IPriceLevelService>();
            var level = service.GetNewPriceLevel(4);
            level.Name = "Trade";
            service.InsertItem(level);
            var system = service.GetNewPriceLevel(5);
            system.Name = "Base";
            ((PriceLevel)system).IsSystem = true;
            var systemId = service.InsertItem(system).Id;

            Assert.Equal("Trade", service.GetPriceLevelByIndex(4).Name);
            var error = Assert.Throws<HuxleyValidationException>(() => service.DeleteItem(systemId));
            Assert.Contains(error.Results, r => r.Code == ValidationCodes.CannotDeleteSystemPriceListLevel);
        }

        [Fact]
        public void UnitOfMeasure_IsSavedAndDeleted()
        {
            var service = Service<IUnitOfMeasureService>();
            var unit = service.GetNewItem();
            unit.Name = "Box";
            var id = service.InsertItem(unit).Id;

            Assert.Equal("Box", service.GetItemById(id).Name);
            // The delete with an out parameter reports success as a bool; the discarded out value
            // is not checked.
            Assert.True(service.DeleteItem(id, out _));
            Assert.False(service.ItemExists(id));
        }

        [Fact]
        public void Comment_UsedByACustomer_IsDeletedOnlyWhenConfirmed_AndTheCardLinkIsCleared()
        {
            var service = Service<ICommentService>();
            var used = service.GetNewItem();
            used.Description = "Thank you for your business";
            var usedId = service.InsertItem(used).Id;
            var cards = Service<ICardService>();
            var customer = cards.GetNewCustomer();
            customer.CompanyName = "Comment Cafe";
            customer.SellingDetails.SaleCommentId = usedId;
            customer.SellingDetails.TaxCodeId = customer.SellingDetails.FreightTaxCodeId = 1;
            var customerId = cards.InsertItem(customer).Id;

            // The comment is the customer's sale comment, so the out-parameter delete refuses it
            // with RecordHasOtherReferences and keeps it. The plain DeleteItem then removes it and
            // leaves the customer's SaleCommentId null.
            Assert.False(service.DeleteItem(usedId, out var results));
            Assert.Contains(results, r => r.Code == ValidationCodes.RecordHasOtherReferences);
            Assert.True(service.ItemExists(usedId));
            service.DeleteItem(usedId);
            Assert.False(service.ItemExists(usedId));
            Assert.Null(((ICustomer)cards.GetItemById(customerId)).SellingDetails.SaleCommentId);
        }

        [Fact]
        public void PaymentMethod_IsFoundByDescription_AndIsNotDeletedWhileACardUsesIt()
        {
            var service = Service<IPaymentMethodService>();
            var method = service.GetNewItem();
            method.Description = "Cheque";
            var id = service.InsertItem(method).Id;
            var cards = Service<ICardService>();
            var employee = cards.GetNewEmployee();
            employee.Name = "Paid";
            employee.PaymentMethod = PayMethod.Cheque;
            ((ICustomer)employee).PaymentDetails.PaymentMethodId = id;
            // The employee card is linked to the new method, so deleting the method must fail with
            // PaymentMethodUsedByCard.
            cards.InsertItem(employee);

            Assert.Equal(id, service.GetPaymentMethodByDescription("Cheque").Id);
            var error = Assert.Throws<HuxleyValidationException>(() => service.DeleteItem(id));
            Assert.Contains(error.Results, r => r.Code == ValidationCodes.PaymentMethodUsedByCard);
        }

        [Fact]
        public void CustomListsFormsAndReports_AreFoundByTypeAndName()
        {
            var lists = Service<ICustomListService>();
            var list = lists.GetNewCustomList(CustomListType.Card, 2);
            list.Name = "Region";
            lists.InsertItem(list);
            // Forms and reports are seeded straight into the data context. Form type 3 is then
            // part of the key for the form lookup.
            Seed(new CustomForm { Name = "Invoice A", FormType = 3, FormCategory = 1, Content = "<form/>" },
                 new CustomReport { Name = "Aged sales", Description = "By customer", Content = "<report/>" });

            Assert.Equal("Region", lists.GetCustomListByTypeIndex(CustomListType.Card, 2).Name);
            // Only one Card list is expected: the Region list at index 2.
            Assert.Single(lists.GetCustomListByType(CustomListType.Card));
            Assert.Equal("<form/>", Service<ICustomFormService>().GetCustomFormByNameAndType("Invoice A", 3).Content);
            Assert.Single(Service<ICustomReportService>().GetCustomReportsByName("Aged sales"));
        }

        [Fact]
        public void CalendarEvents_ForAYear_AreMonthlySummariesOfTheRegionsHolidays()
        {
            var service = Service<ICalendarEventService>();
            // Builds the year's calendar events. December reads back as a single event dated the
            // first of the month, not tied to a particular day, whose description names the
            // month's holidays, Christmas among them.
            service.CreateCalendarEventForYear(2026);

            var december = service.GetCalendarEventsByMonth(new DateTime(2026, 12, 1)).Single();
            Assert.Equal(new DateTime(2026, 12, 1), december.CalendarDate);
            Assert.False(december.IsDayOfMonthSpecific);
            Assert.Contains("Christmas", december.Description);
        }

        [Fact]
        public void UserAudit_TheLastAccessIsTheLatestEntryOfTheUser()
        {
            var service = (ISAPIUserAuditService)Service<IUserAuditService>();
            // Two login entries for user 77, on days 3 and 9 of one month. The last access time
            // should be the later of the two.
            foreach (var day in new[] { 3, 9 })
            {
                var entry = service.GetNewItem();
                entry.UserId = 77;
                entry.UserName = "Auditor";
                entry.AuditEventType = UserAuditEventType.LoginSuccessful;
                entry.DateOccurred = new DateTime(2026, 11, day);
                service.InsertItem(entry);
            }

            Assert.Equal(new DateTime(2026, 11, 9), service.GetLastAccessTime(77));
        }
            [Fact]
        public void BankFeedTransaction_GoesBackToWaiting_WhenItsJournalLineMatchIsDeleted()
        {
            // The transaction starts as Waiting and is set to Approved through UpdateStatus in its
            // own unit of work, submitted before the match is seeded.
            var transaction = new BankFeedTransaction { Status = FeedTransactionStatus.Waiting };
            Seed(transaction);
            var transactions = Service<ISAPIBankFeedTransactionService>();
            using (var ds = _file.CompanyFile.GetNewUnitOfWork(false))
            {
                transactions.UpdateStatus(ds, new[] { transaction.RecordID }, FeedTransactionStatus.Approved);
                ds.SubmitChanges();
            }
            var match = new BankFeedJournalLine { BankFeedTransactionId = transaction.RecordID, MatchingType = 1 };
            Seed(match);
            Assert.Equal(FeedTransactionStatus.Approved, transactions.GetItemById(transaction.RecordID).Status);

            // Deleting the transaction's only journal-line match through the line service, then
            // submitting, should put the transaction back to Waiting.
            var lines = Service<ISAPIBankFeedJournalLineService>();
            using (var ds = _file.CompanyFile.GetNewUnitOfWork(false))
            {
                lines.DeleteItem(ds, lines.GetItemsByBankFeedTransactionId(ds, transaction.RecordID).Single());
                ds.SubmitChanges();
            }

            Assert.Equal(FeedTransactionStatus.Waiting, transactions.GetItemById(transaction.RecordID).Status);
        }
            [Fact]
        public void InTray_DocumentsAreAddedAndRemoved()
        {
            var service = Service<IInTrayService>();
            // A blank new item is enough to insert, and the test only checks that it exists until
            // it is deleted.
            var id = service.InsertItem(service.GetNewItem()).Id;

            Assert.True(service.ItemExists(id));
            service.DeleteItem(id);
            Assert.False(service.ItemExists(id));
        }
    }
}
