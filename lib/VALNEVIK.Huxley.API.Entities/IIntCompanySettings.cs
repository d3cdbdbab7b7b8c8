namespace VALNEVIK.Huxley.API.Entities
{
    public interface IIntCompanySettings : ICompanySettings
    {
        bool ExcludeARLForms { get; set; }

        int LastSaleInvoiceNumber { get; set; }
    }
}
