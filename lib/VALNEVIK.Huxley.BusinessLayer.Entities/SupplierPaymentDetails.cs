/*
 * Records how a supplier is paid, with a link to its banking details, which are read with it; Copy
 * makes a duplicate that carries no record IDs.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>How a supplier is paid: its bank account (read with it) and the remittance advice.</summary>
    public class SupplierPaymentDetails : EntityBase, ISupplierPaymentDetails
    {
        public int PaymentMethodId { get; set; }

        public int? BankingDetailsId { get; set; }

        [IncludeWithParent]
        [ForeignKey(nameof(BankingDetailsId))]
        public BankingDetails BankingDetails { get; set; }

        public DocumentAction? RemittanceMethod { get; set; }

        public string Email { get; set; }

        [NotMapped]
        public IBankingDetails BankDetails
        {
            get { return BankingDetails; }
            set { BankingDetails = (BankingDetails)value; }
        }

        public SupplierPaymentDetails Copy()
        {
            // MemberwiseClone shares references, so the banking details are copied separately and
            // RecordID and BankingDetailsId are cleared, leaving the copy tied to none of the
            // original's rows.
            var copy = (SupplierPaymentDetails)MemberwiseClone();
            copy.RecordID = 0;
            copy.BankingDetailsId = null;
            copy.BankingDetails = BankingDetails?.Copy();
            return copy;
        }
    }
}
