using System;
using System.Xml.Serialization;

namespace VALNEVIK.Huxley.Core.API
{
    /// <summary>
    /// The link between an online (cloud) company file and the local copy that is synced with it.
    /// </summary>
    public class OnlineFileLink
    {
        public OnlineFileLink()
        {
        }

        public OnlineFileLink(Guid companyFileGuid, string localFilePath)
        {
            CompanyFileGuid = companyFileGuid;
            LocalFilePath = localFilePath;
        }

        public OnlineFileLink(Guid companyFileGuid, Guid onlineCompanyFileDataFileId, string localFilePath)
            : this(companyFileGuid, localFilePath)
        {
            OnlineCompanyFileDataFileId = onlineCompanyFileDataFileId;
        }

        public Guid CompanyFileGuid { get; set; }

        public Guid OnlineCompanyFileDataFileId { get; set; }

        public string LocalFilePath { get; set; }

        public bool IsCheckedOut { get; set; }

        public int CheckoutRevision { get; set; }

        public DateTime? LastSynced { get; set; }

        /// <summary>
        /// Minutes between automatic syncs.
        /// </summary>
        public double Interval { get; set; }

        public bool AutoSync { get; set; }

        /// <summary>
        /// Links are the same link when they name the same online file and the same local path (whatever its case).
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as OnlineFileLink;
            return other != null && other.CompanyFileGuid == CompanyFileGuid &&
                   string.Equals(other.LocalFilePath, LocalFilePath, StringComparison.InvariantCultureIgnoreCase);
        }

        public override int GetHashCode()
        {
            return CompanyFileGuid.GetHashCode();
        }
    }
}
