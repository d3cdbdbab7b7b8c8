namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>What made a sale or purchase: entered by hand, or made as a discount, a finance charge or by payroll.</summary>
    public enum VoucherOrigin
    {
        NONERP,
        Discount,
        InvoiceDiscount,
        FinanceCharge,
        PayrollAu
    }
}
