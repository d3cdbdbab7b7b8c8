// Stand-in for the activation client library's loken: the signed licence token the activation server issues.
// It reads the token's fields from its XML; whether the token is genuine is decided by CertificateUtils.
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace VALNEVIK.Activation.API
{
    public class Loken
    {
        public string SerialNumber { get; set; }

        public Guid DataFileGuid { get; set; }

        public int DataFileId { get; set; }

        public string Fingerprint { get; set; }

        public bool IsSample { get; set; }

        public bool IsTutorial { get; set; }

        public bool IsInactive { get; set; }

        public bool IsTestDrive { get; set; }

        public int MaxConcurrentUsers { get; set; }

        public DateTime NextCheckDate { get; set; }

        public int ProductCode { get; set; }

        public int ComplianceRegion { get; set; }

        public int ProductVersionMajor { get; set; }

        public int ProductVersionMinor { get; set; }

        public string ResponseId { get; set; }

        /// <summary>
        /// Reads a loken from its XML; throws InvalidOperationException when the XML is no loken.
        /// </summary>
        public static Loken FromXml(string xml)
        {
            XElement root;
            try
            {
                root = XElement.Parse(xml);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("The loken is not well-formed XML.", ex);
            }
            var loken = root.Name.LocalName == "Loken" ? root : root.Descendants().FirstOrDefault(e => e.Name.LocalName == "Loken");
            if (loken == null)
            {
                throw new InvalidOperationException("The XML holds no loken.");
            }
            string Value(string name) => loken.Elements().FirstOrDefault(e => string.Equals(e.Name.LocalName, name, StringComparison.OrdinalIgnoreCase))?.Value?.Trim();
            int Int(string name) => int.TryParse(Value(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : 0;
            bool Bool(string name) => bool.TryParse(Value(name), out var v) && v;
            return new Loken
            {
                SerialNumber = Value("Serial_Number"),
                DataFileGuid = Guid.TryParse(Value("Data_File_Guid"), out var guid) ? guid : Guid.Empty,
                DataFileId = Int("Data_File_Id"),
                Fingerprint = Value("Fingerprint"),
                IsSample = Bool("Is_Sample"),
                IsTutorial = Bool("Is_Tutorial"),
                IsInactive = Bool("Is_Inactive"),
                IsTestDrive = Bool("Is_Test_Drive"),
                MaxConcurrentUsers = Int("Max_Concurrent_Users"),
                NextCheckDate = DateTime.TryParse(Value("Next_Check_Date"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : DateTime.MinValue,
                ProductCode = Int("Product_Code"),
                ComplianceRegion = Int("Compliance_Region"),
                ProductVersionMajor = Int("Product_Version_Major"),
                ProductVersionMinor = Int("Product_Version_Minor"),
                ResponseId = Value("Response_Id")
            };
        }
    }
}
