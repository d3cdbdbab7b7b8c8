/*
 * Exercises the card service, which stores customers, suppliers, personal cards and employees, on
 * the shared fixture. The tests save and read back cards with their addresses and custom list
 * values, delete cards together with their dependent records, and check that cards breaking
 * validation rules are refused. Customers and suppliers are given both a tax code and a freight
 * tax code before every insert.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Entities
{
    public class CardServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public CardServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        /// <summary>
        /// A new service object is made on each access. Only the last test keeps one instance for
        /// several calls.
        /// </summary>
        private ICardService Service
        {
            get { return _file.Application.CreateService<ICardService>(_file.CompanyFile); }
        }

        [Fact]
        public void Customer_IsSaved_ReadBack_AndListed()
        {
            var customer = Service.GetNewCustomer();
            customer.CompanyName = "Harbour Cafe";
            customer.Identifier = "CUS001";
            customer.SellingDetails.CreditLimit = 500m;
            customer.SellingDetails.TaxCodeId = customer.SellingDetails.FreightTaxCodeId = 1;
            var address = Service.GetNewAddress();
            address.City = "Hobart";
            // Addresses are keyed by position, starting at 1, and the read-back below indexes the
            // same key.
            customer.Addresses.Add(1, address);
            var saved = Service.InsertItem(customer);

            // GetItemById returns the general card type, so the result is cast to reach the
            // selling details.
            var read = (ICustomer)Service.GetItemById(saved.Id);
            Assert.Equal("Harbour Cafe", read.CompanyName);
            Assert.Equal(500m, read.SellingDetails.CreditLimit);
            Assert.Equal("Hobart", read.Addresses[1].City);
            Assert.Contains(Service.GetAllCustomers(), c => c.Id == saved.Id);
            // The identifier was saved in upper case and is found in lower case, so the lookup is
            // expected to ignore case.
            Assert.Equal(saved.Id, Service.GetCardIdByIdentifier("cus001"));
            Assert.Equal("Harbour Cafe", Service.GetCardFullName(read));

            Service.DeleteItem(saved.Id);
            // After the delete the identifier no longer resolves, which shows the card row itself
            // was removed.
            Assert.Null(Service.GetCardIdByIdentifier("CUS001"));
        }

        [Fact]
        public void UpdateItem_SavesAChangedAddress_AndDeletesARemovedOne()
        {
            var customer = Service.GetNewCustomer();
            customer.CompanyName = "Quayside Deli";
            customer.SellingDetails.TaxCodeId = customer.SellingDetails.FreightTaxCodeId = 1;
            foreach (var index in new[] { 1, 2 })
            {
                customer.Addresses.Add(index, Service.GetNewAddress());
                customer.Addresses[index].City = "Launceston";
            }
            var id = Service.InsertItem(customer).Id;

            var read = Service.GetItemById(id);
            read.Addresses[1].City = "Devonport";
            // Removing key 2 from the read card and then updating it must delete that address row,
            // leaving only key 1.
            read.Addresses.Remove(2);
            Service.UpdateItem(read);

            var saved = Service.GetItemById(id);
            Assert.Equal(new[] { 1 }, saved.Addresses.Keys);
            Assert.Equal("Devonport", saved.Addresses[1].City);
        }

        [Fact]
        public void CompanyCard_WithoutACompanyName_IsRefused()
        {
            var supplier = Service.GetNewSupplier();
            supplier.BuyingDetails.TaxCodeId = supplier.BuyingDetails.FreightTaxCodeId = 1;
            supplier.Identifier = "SUP-NONAME";

            // The supplier has an identifier but no company name, so the insert is refused with an
            // IsRequired code.
            var error = Assert.Throws<HuxleyValidationException>(() => Service.InsertItem(supplier));
            Assert.Contains(error.Results, r => r.Code == ValidationCodes.IsRequired);
            // Nothing is stored when validation fails.
            Assert.Null(Service.GetCardIdByIdentifier("SUP-NONAME"));
        }

        [Fact]
        public void Customer_WhoseSalespersonIsNoEmployee_IsRefused()
        {
            var other = Service.GetNewCustomer();
            other.CompanyName = "Not Staff Pty Ltd";
            other.SellingDetails.TaxCodeId = other.SellingDetails.FreightTaxCodeId = 1;
            var otherId = Service.InsertItem(other).Id;
            var customer = Service.GetNewCustomer();
            customer.CompanyName = "Bayside Bakery";
            // The salesperson points at a customer card rather than an employee, and the insert is
            // refused with InvalidCardType.
            customer.SellingDetails.SalesPersonId = otherId;
            customer.SellingDetails.TaxCodeId = customer.SellingDetails.FreightTaxCodeId = 1;

            var error = Assert.Throws<HuxleyValidationException>(() => Service.InsertItem(customer));
            Assert.Contains(error.Results, r => r.Code == ValidationCodes.InvalidCardType);
        }

        [Fact]
        public void PersonalCard_IsDeleted_WithItsBalanceAndHistory()
        {
            var personal = Service.GetNewPersonal();
            personal.IsIndividual = true;
            personal.Name = "Nguyen";
            var id = Service.InsertItem(personal).Id;
            var history = _file.Application.CreateService<ICardBalanceAndHistoryService>(_file.CompanyFile);
            // Inserting a personal card is expected to create its balance and history record, and
            // the delete then removes that record with the card.
            Assert.NotNull(history.GetItemByCardId(id));

            Service.DeleteItem(id);
            Assert.Null(Service.GetItemById(id));
            Assert.Null(history.GetItemByCardId(id));
        }

        [Fact]
        public void ContactLog_TakingLongerThan5999Minutes_IsRefused()
        {
            var personal = Service.GetNewPersonal();
            personal.IsIndividual = true;
            personal.Name = "Okafor";
            var cardId = Service.InsertItem(personal).Id;
            var logs = _file.Application.CreateService<IContactLogService>(_file.CompanyFile);
            var tooLong = logs.GetNewItem(cardId);
            tooLong.Notes = "Workshop";
            // 6000 minutes is one over 5999, the highest accepted value, which the second log
            // below saves successfully.
            tooLong.ElapseTime = 6000;

            var error = Assert.Throws<HuxleyValidationException>(() => logs.InsertItem(tooLong));
            Assert.Contains(error.Results, r => r.Code == ValidationCodes.LineOutOfRange);

            var call = logs.GetNewItem(cardId);
            call.Notes = "Workshop";
            call.ElapseTime = 5999;
            Assert.NotEqual(0, logs.InsertItem(call).Id);
        }

        [Fact]
        public void CustomerSupplierAndPersonalCards_TakeAValueOfTheirCustomList()
        {
            var cards = new ICard[] { Service.GetNewCustomer(), Service.GetNewSupplier(), Service.GetNewPersonal() };
            ((ICustomer)cards[0]).SellingDetails.TaxCodeId = ((ICustomer)cards[0]).SellingDetails.FreightTaxCodeId = 1;
            ((ISupplier)cards[1]).BuyingDetails.TaxCodeId = ((ISupplier)cards[1]).BuyingDetails.FreightTaxCodeId = 1;
            var lists = _file.Application.CreateService<ICustomListService>(_file.CompanyFile);
            var values = _file.Application.CreateService<ICustomListValueService>(_file.CompanyFile);
            foreach (var card in cards)
            {
                // The custom list type is parsed from the card type's name. Each of these card
                // types therefore needs a CustomListType member of the same name, or Enum.Parse
                // throws.
                var list = lists.GetNewCustomList((CustomListType)Enum.Parse(typeof(CustomListType), card.Type.ToString()), 1);
                list.Name = card.Type + " region";
                var value = values.GetNewCustomListValue(lists.InsertItem(list).Id);
                value.Value = "North";
                card.CompanyName = card.Type + " with a list";
                var valueId = values.InsertItem(value).Id;
                card.CustomListValues.Add(valueId);

                // The card is saved with the value id and read back, and it must hold exactly that
                // one value.
                Assert.Equal(new[] { valueId }, Service.GetItemById(Service.InsertItem(card).Id).CustomListValues);
            }
        }

        [Fact]
        public void OneCardService_UpdatesASupplier_ThenInsertsAnEmployee()
        {
            // A single service instance serves every call. This checks that it can update one card
            // type and then insert another.
            var cards = Service;
            var supplier = cards.GetNewSupplier();
            supplier.CompanyName = "Ridge Joinery";
            supplier.BuyingDetails.TaxCodeId = supplier.BuyingDetails.FreightTaxCodeId = 1;
            var saved = cards.InsertItem(supplier);
            saved.CompanyName = "Ridge Joinery Pty";
            cards.UpdateItem(saved);
            var employee = cards.GetNewEmployee();
            employee.Name = "Casual";
            employee.PaymentMethod = PayMethod.Cheque;

            var inserted = cards.InsertItem(employee);

            Assert.Equal(CardType.Employee, cards.GetItemById(inserted.Id).Type);
        }
    }
}
