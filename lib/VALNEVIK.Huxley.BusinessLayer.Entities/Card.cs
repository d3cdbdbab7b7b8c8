using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A card of any type (customer, supplier, employee, personal): the details of the other types are empty
    /// (a customer has selling and payment details, a supplier buying, payment and refund details, an employee
    /// its pay method and allocations). The addresses, custom field values, the supplier's payment details and
    /// the employee's pay allocations are read with the card.
    /// </summary>
    public class Card : EntityBase, ISAPICard, ICustomer, ISupplier, IEmployee, IPersonal
    {
        public CardType Type { get; set; }

        public string Identifier { get; set; }

        public bool IsIndividual { get; set; }

        public string CompanyName { get; set; }

        public string Name { get; set; }

        public string Name2 { get; set; }

        public bool IsVisible { get; set; } = true;

        public int? AssignedCurrencyId { get; set; }

        public string Notes { get; set; }

        [IncludeWithParent]
        public List<Address> AddressItems { get; set; } = new List<Address>();

        [IncludeWithParent]
        public List<CardCustomFieldValue> CustomFieldValueItems { get; set; } = new List<CardCustomFieldValue>();

        public List<int> CustomListValues { get; set; } = new List<int>();

        public List<int> Tags { get; set; } = new List<int>();

        [NotMapped]
        public IDictionary<int, IAddress> Addresses => new InterfaceDictionary<IAddress, Address>(AddressItems);

        [NotMapped]
        public IList<ICardCustomFieldValue> CustomFieldValues =>
            new InterfaceList<ICardCustomFieldValue, CardCustomFieldValue>(CustomFieldValueItems);

        IList<int> ICard.CustomListValues => CustomListValues;

        IList<int> ICard.Tags => Tags;

        // Customer

        public CustomerSellingDetails SellingDetails { get; set; }

        public CardPaymentDetails CustomerPaymentDetails { get; set; }

        ICustomerSellingDetails ICustomer.SellingDetails => SellingDetails;

        ICardPaymentDetails ICustomer.PaymentDetails => CustomerPaymentDetails;

        /// <summary>The selling details as a list: one for a customer that has them, else none.</summary>
        [NotMapped]
        public IList<CustomerSellingDetails> CustomerSellingDetails =>
            SellingDetails == null ? new List<CustomerSellingDetails>() : new List<CustomerSellingDetails> { SellingDetails };

        // Supplier

        public SupplierBuyingDetails BuyingDetails { get; set; }

        public int? SupplierPaymentDetailsId { get; set; }

        [IncludeWithParent]
        [ForeignKey(nameof(SupplierPaymentDetailsId))]
        public SupplierPaymentDetails SupplierPaymentDetails { get; set; }

        public CardPaymentDetails RefundDetails { get; set; }

        ISupplierBuyingDetails ISupplier.BuyingDetails => BuyingDetails;

        ISupplierPaymentDetails ISupplier.PaymentDetails => SupplierPaymentDetails;

        ICardPaymentDetails ISupplier.RefundDetails => RefundDetails;

        /// <summary>The buying details as a list: one for a supplier that has them, else none.</summary>
        [NotMapped]
        public IList<SupplierBuyingDetails> SupplierBuyingDetails =>
            BuyingDetails == null ? new List<SupplierBuyingDetails>() : new List<SupplierBuyingDetails> { BuyingDetails };

        // Employee

        public PayMethod PaymentMethod { get; set; }

        [IncludeWithParent]
        public List<EmployeePayAllocation> PayAllocationItems { get; set; } = new List<EmployeePayAllocation>();

        [NotMapped]
        public IDictionary<int, IEmployeePayAllocation> PayAllocations =>
            new InterfaceDictionary<IEmployeePayAllocation, EmployeePayAllocation>(PayAllocationItems);

        /// <summary>The payroll details of an employee card (the card repository reads them with the card).</summary>
        [NotMapped]
        public List<EmployeePayrollDetails> EmployeePayrollDetails { get; set; } = new List<EmployeePayrollDetails>();

        /// <summary>
        /// Gives the card the (empty) details of its type.
        /// </summary>
        public void SetUpDetails()
        {
            switch (Type)
            {
                case CardType.Customer:
                    SellingDetails = SellingDetails ?? new CustomerSellingDetails();
                    CustomerPaymentDetails = CustomerPaymentDetails ?? new CardPaymentDetails();
                    break;
                case CardType.Employee:
                    CustomerPaymentDetails = CustomerPaymentDetails ?? new CardPaymentDetails();
                    break;
                case CardType.Supplier:
                    BuyingDetails = BuyingDetails ?? new SupplierBuyingDetails();
                    SupplierPaymentDetails = SupplierPaymentDetails ?? new SupplierPaymentDetails();
                    RefundDetails = RefundDetails ?? new CardPaymentDetails();
                    break;
            }
        }

        /// <summary>
        /// Takes the details that every type of card has (names, notes, addresses, custom fields, custom lists,
        /// tags) from another card; the type and its details stay this card's.
        /// </summary>
        public void CopyFrom(Card card)
        {
            Identifier = card.Identifier;
            IsIndividual = card.IsIndividual;
            CompanyName = card.CompanyName;
            Name = card.Name;
            Name2 = card.Name2;
            IsVisible = card.IsVisible;
            AssignedCurrencyId = card.AssignedCurrencyId;
            Notes = card.Notes;
            AddressItems = card.AddressItems.Select(a => a.Copy()).ToList();
            CustomFieldValueItems = card.CustomFieldValueItems
                .Select(v => new CardCustomFieldValue { Index = v.Index, Value = v.Value }).ToList();
            CustomListValues = card.CustomListValues.ToList();
            Tags = card.Tags.ToList();
        }

        public ISAPICard Clone()
        {
            return CloneAs<ISAPICard>();
        }

        public override EntityBase Duplicate()
        {
            var copy = (Card)base.Duplicate();
            copy.CopyFrom(this);
            copy.SupplierPaymentDetailsId = null;
            copy.SupplierPaymentDetails = SupplierPaymentDetails?.Copy();
            copy.PayAllocationItems = PayAllocationItems.Select(a => a.Copy()).ToList();
            return copy;
        }
    }
}
