/*
 * Holds one journal line of an employee payment: target account, amount, description and credit or
 * debit side.
 */
using VALNEVIK.Huxley.API.Services.PayrollNZ;

namespace VALNEVIK.Huxley.Services.PayrollNZ
{
    public class NZEmployeePaymentEventLine : INZEmployeePaymentEventLine
    {
        public decimal Amount { get; set; }

        public string Description { get; set; }

        public int AccountId { get; set; }

        public bool IsCredit { get; set; }
    }
}
