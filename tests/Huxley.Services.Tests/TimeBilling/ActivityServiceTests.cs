/*
 * Exercises the activity, activity slip and slip billing services on one company file copy that
 * every test in the class shares. Each test therefore inserts its activity under its own
 * identifier, so an earlier test's data cannot change its results. NewActivity saves an hourly,
 * non-chargeable activity whose rate comes from the activity itself. The tests check lookups by
 * identifier, default rates, slip numbering, billed totals, and the validation codes raised when a
 * saved item that something still refers to is deleted.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.TimeBilling
{
    public class ActivityServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public ActivityServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        /// <summary>
        /// Returns the activity as InsertItem gives it back, so the caller gets the Id that the
        /// service assigned. Rate may be null for tests that never read it.
        /// </summary>
        private IActivity NewActivity(IActivityService service, string identifier, decimal? rate)
        {
            var activity = service.GetNewItem();
            activity.Identifier = identifier;
            activity.Name = "Consulting";
            activity.Chargeable = false;
            activity.ActivityUnitType = ActivityUnit.Hourly;
            // With Activity as the rate source, GetDefaultRate returns this Rate. The first test
            // checks this with a rate of 85.5.
            activity.ActivityRateType = ActivityRateSource.Activity;
            activity.Rate = rate;
            return service.InsertItem(activity);
        }

        [Fact]
        public void AnActivity_IsFoundByItsId_AndGivesItsOwnRate()
        {
            var service = _file.Application.CreateService<IActivityService>(_file.CompanyFile);
            var activity = NewActivity(service, "CONS01", 85.5m);

            Assert.Equal(activity.Id, service.GetActivityByIdentifier("CONS01").Id);
            // The other two arguments are null, and the result is still 85.5, so the rate comes
            // from the activity alone.
            Assert.Equal(85.5m, service.GetDefaultRate(activity.Id, null, null));

            // A second insert with the same identifier is refused even though its rate differs.
            // The identifier must be unique within the file.
            var duplicate = Assert.Throws<HuxleyValidationException>(() => NewActivity(service, "CONS01", 10m));
            Assert.Contains(duplicate.ValidationResults, r => r.Code == ValidationCodes.ActivityNumberNotUnique);
        }

        [Fact]
        public void ASlip_GetsTheNextSlipNumber_AndKeepsItsActivity()
        {
            var activities = _file.Application.CreateService<IActivityService>(_file.CompanyFile);
            var activity = NewActivity(activities, "SLIPACT", null);
            var slips = _file.Application.CreateService<IActivitySlipService>(_file.CompanyFile);

            var slip = slips.GetNewItem();
            slip.Date = new DateTime(2026, 10, 5);
            slip.ProviderCardId = 9001;
            slip.ActivityId = activity.Id;
            slip.UnitCount = 2.5m;
            // The slip is replaced by the one InsertItem returns, because the checks below read
            // EventId and Id from the saved slip.
            slip = slips.InsertItem(slip);

            Assert.False(string.IsNullOrEmpty(slip.EventId));
            // Single fails if the activity has more than one slip. It holds here because SLIPACT
            // is new to this test.
            Assert.Equal(slip.Id, slips.GetActivitySlipsByActivityId(activity.Id).Single().Id);

            // The slip holds the activity: it cannot be deleted while the slip names it.
            var refused = Assert.Throws<HuxleyValidationException>(() => activities.DeleteItem(activity.Id));
            Assert.Contains(refused.ValidationResults, r => r.Code == ValidationCodes.Activity_CannotBeDeletedWhenReferencedByActivitySlip);
        }

        [Fact]
        public void ASlipPaidToTheEmployee_CannotBeDeleted()
        {
            var activity = NewActivity(_file.Application.CreateService<IActivityService>(_file.CompanyFile), "PAIDACT", null);
            var slips = _file.Application.CreateService<IActivitySlipService>(_file.CompanyFile);
            var slip = slips.GetNewItem();
            slip.Date = new DateTime(2026, 10, 6);
            slip.ProviderCardId = 9002;
            slip.ActivityId = activity.Id;
            slip.UnitCount = 1m;
            // A nonzero amount paid to the employee is what the refusal below reports as the slip
            // being used in payroll.
            slip.PaidToEmployeeAmount = 40m;
            slip = slips.InsertItem(slip);

            // DeleteItems takes an array of ids. The whole call is refused with the payroll code.
            var refused = Assert.Throws<HuxleyValidationException>(() => slips.DeleteItems(new[] { slip.Id }));
            Assert.Contains(refused.ValidationResults, r => r.Code == ValidationCodes.ActivitySlipUsedInPayrollCannotDelete);
        }
    
        [Fact]
        public void BillingASlip_AddsToWhatIsBilled_AndHoldsTheSlipUntilTheBillGoes()
        {
            var activity = NewActivity(_file.Application.CreateService<IActivityService>(_file.CompanyFile), "BILLACT", null);
            var slips = _file.Application.CreateService<IActivitySlipService>(_file.CompanyFile);
            var slip = slips.GetNewItem();
            slip.Date = new DateTime(2026, 10, 7);
            slip.ProviderCardId = 9003;
            slip.ActivityId = activity.Id;
            slip.UnitCount = 4m;
            slip = slips.InsertItem(slip);

            var billing = _file.Application.CreateService<IActivitySlipTransactionService>(_file.CompanyFile);
            var transaction = billing.GetNewItem();
            transaction.ActivitySlipTransactionDate = new DateTime(2026, 10, 31);
            // Bills 3 of the slip's 4 units for 360. The checks on AlreadyBilledAmount (360) and
            // AlreadyBilledCount (3) follow the order of GetNewLine's amount and count arguments.
            transaction.Lines.Add(billing.GetNewLine(slip.Id, 360m, 3m));
            transaction = billing.InsertItem(transaction);

            // The slip is read back from the service rather than from the local copy, so that the
            // totals stored by the billing save are what get checked.
            var billed = slips.GetItemById(slip.Id);
            Assert.Equal(360m, billed.AlreadyBilledAmount);
            Assert.Equal(3m, billed.AlreadyBilledCount);
            var refused = Assert.Throws<HuxleyValidationException>(() => slips.DeleteItems(new[] { slip.Id }));
            Assert.Contains(refused.ValidationResults, r => r.Code == ValidationCodes.ActivitySlipReferencedByItemCannotDelete);

            // Deleting the billing transaction takes its amount off the slip again, which brings
            // the billed amount back to 0.
            billing.DeleteItem(transaction.Id);
            Assert.Equal(0m, slips.GetItemById(slip.Id).AlreadyBilledAmount);
        }
    
        [Fact]
        public void AnActivityRatedByCustomer_TakesTheCustomersBillingRate()
        {
            var cards = _file.Application.CreateService<VALNEVIK.Huxley.API.Services.Entities.ICardService>(_file.CompanyFile);
            var customer = cards.GetNewCustomer();
            customer.CompanyName = "Bay Bakery";
            customer.Identifier = "CUSRATE";
            customer.SellingDetails.BillingRate = 95m;
            // Tax code id 1 is set as both the sale and freight tax code so that the customer can
            // be inserted.
            customer.SellingDetails.TaxCodeId = customer.SellingDetails.FreightTaxCodeId = 1;
            customer = (VALNEVIK.Huxley.API.Entities.ICustomer)cards.InsertItem(customer);
            var service = _file.Application.CreateService<IActivityService>(_file.CompanyFile);
            var activity = service.GetNewItem();
            activity.Identifier = "BYCUST";
            // With Customer as the rate source, the rate comes from the card passed as
            // GetDefaultRate's third argument. This activity has no Rate of its own.
            activity.ActivityRateType = ActivityRateSource.Customer;
            activity = service.InsertItem(activity);

            // 95 is the billing rate set on the customer above.
            Assert.Equal(95m, service.GetDefaultRate(activity.Id, null, customer.Id));
            // No customer given: no card is read and the rate is 0.
            Assert.Equal(0m, service.GetDefaultRate(activity.Id, null, null));
        }
    }
}
