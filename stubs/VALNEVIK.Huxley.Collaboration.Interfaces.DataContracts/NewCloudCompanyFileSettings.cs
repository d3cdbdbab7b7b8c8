// Stand-in for the cloud collaboration SDK's data contract: what a new cloud company file is made from.
using System;

namespace VALNEVIK.Huxley.Collaboration.Interfaces.DataContracts
{
    public class NewCloudCompanyFileSettings
    {
        public string DatabaseFileName { get; set; }
        public int AccountsListType { get; set; }
        public string SerialNumber { get; set; }
        public string CompanyName { get; set; }
        public string Address { get; set; }
        public string PhoneNumber { get; set; }
        public string FaxNumber { get; set; }
        public string Email { get; set; }
        public DateTime ConversionMonth { get; set; }
        public int AccountingPeriod { get; set; }
        public string ABN { get; set; }
        public string CompanyNumber { get; set; }
        public string SalesTaxNumber { get; set; }
        public int CurrentFinancialYear { get; set; }
        public int LastFinancialMonth { get; set; }
        public int ProductCode { get; set; }
        public int FileLocation { get; set; }
        public string CloudFileDisplayName { get; set; }
        public int RegionCode { get; set; }
    }
}
