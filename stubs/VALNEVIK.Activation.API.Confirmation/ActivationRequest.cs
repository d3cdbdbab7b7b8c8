// Stand-in for the activation client library: what a company file sends the activation server.
namespace VALNEVIK.Activation.API.Confirmation
{
    public class ActivationRequest
    {
        public string SerialNumber { get; set; }
        public int ProductCode { get; set; }
        public int ComplianceRegion { get; set; }
        public int MajorVersion { get; set; }
        public int MinorVersion { get; set; }
        public string CompanyName { get; set; }
        public string CompanyAbn { get; set; }
        public string DataFileGuid { get; set; }
        public int DataFileId { get; set; }
        public string FileIdentifier { get; set; }
        public string MachineIdentifier { get; set; }
        public bool IsOnline { get; set; }
        public string LastResponseId { get; set; }
        public int TransactionCount { get; set; }
        public string PreviousCompanyFileCode { get; set; }

        public override string ToString()
        {
            return string.Format("SerialNumber={0}, ProductCode={1}, DataFileId={2}", SerialNumber, ProductCode, DataFileId);
        }
    }
}
