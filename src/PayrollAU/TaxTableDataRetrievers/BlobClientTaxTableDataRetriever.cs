/*
 * Chooses a tax table file from the blobs in one container using each blob's metadata, then
 * downloads and parses it. GetTaxTableDataInfos lists the container and keeps only blobs whose
 * revision date and version both parse. GetTaxTableDocumentForDateIfNewer picks the best candidate
 * for a payment date and product version, and downloads it only if it is newer than the caller's
 * current data. GetTaxTableDocumentForDate passes sentinel values so that any match counts as
 * newer. Listing and download calls both use the 5-second timeout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU.TaxTableDataRetrievers;
using VALNEVIK.Huxley.BusinessLayer.Payroll;
using VALNEVIK.Huxley.Utilities.AzureBlob;

namespace VALNEVIK.Huxley.Services.PayrollAU.TaxTableDataRetrievers
{
    /// <summary>
    /// Tax table data retriever based on blob service
    /// </summary>
    public class BlobClientTaxTableDataRetriever : ITaxTableDataRetriever
    {
        private const string RevisionDateKey = "RevisionDate";
        private const string VersionKey = "Version";
        private const string MinProductVersionKey = "MinProductVersion";
        private readonly IPay2ValnevikParser _parser;
        private readonly IBlobClient _blobClient;
        private readonly string _containerUri;
        /// <summary>
        /// The value is passed as seconds to both the container listing and the blob download.
        /// </summary>
        public const int DefaultBlobStorageTimeoutInSeconds = 5;

        /// <summary>
        /// This is used as the product version when the caller does not supply one, through
        /// GetTaxTableDocumentForDate.
        /// </summary>
        private readonly Version _companyFileVersion;

        public BlobClientTaxTableDataRetriever(IBlobClient blobClient, IPay2ValnevikParser parser, string containerUri, Version companyFileVersion)
        {
            _parser = parser;
            _containerUri = containerUri;
            _blobClient = blobClient;
            _companyFileVersion = companyFileVersion;
        }

        /// <summary>
        /// Get tax table document for specified date if it newer than provided  revision date and   version.
        /// </summary>
        /// <param name="date">Date</param>
        /// <param name="currentTaxTableDataRevisionDate">Tax tables revision date used to check for updates</param>
        /// <param name="currentTaxTableDataVersion">Tax tables version used to checkfor updates</param>
        /// <param name="version">version</param>
        public VALNEVIK.Huxley.API.Services.PayrollAU.TaxTableDocument GetTaxTableDocumentForDateIfNewer(DateTime date, DateTime currentTaxTableDataRevisionDate, int currentTaxTableDataVersion, Version version)
        {
            // The container is listed again on every call, and nothing is cached between calls.
            var taxTableServiceGetResponses = GetTaxTableDataInfos().ToArray();
            if (!taxTableServiceGetResponses.Any())
            {
                return null;
            }

            // Candidates are first limited to revision dates on or before the payment date. They
            // are then ranked by date, version and minimum product version, and the first one the
            // product version may use is taken. For product version 2.3 and three files with the
            // same date and version but minimums 2.5, 2.1 and 1.9, the 2.5 file is skipped and the
            // 2.1 file is chosen. A newer revision date always outranks a higher Version.
            var taxTableToReturn = taxTableServiceGetResponses
                    .Where(a => date >= a.RevisionDate)
                    .OrderByDescending(a => a.RevisionDate)
                    .ThenByDescending(a => a.Version)
                    .ThenByDescending(a => a.MinProductMajorVersion)
                    .ThenByDescending(a => a.MinProductMinorVersion)
                    .Where(x =>
                        ((x.MinProductMajorVersion == version.Major && x.MinProductMinorVersion <= version.Minor) ||
                        (x.MinProductMajorVersion < version.Major)))
                    .FirstOrDefault();

            if (taxTableToReturn != null)
            {
                // A file counts as newer if either its revision date is later or its version is
                // higher. For example, if the current data is dated 1 July with version 3 and the
                // chosen file is dated 1 July with version 4, the file is downloaded.
                if (currentTaxTableDataRevisionDate < taxTableToReturn.RevisionDate || currentTaxTableDataVersion < taxTableToReturn.Version)
                {
                    return GetTaxTableDocumentFromPath(taxTableToReturn.Uri);
                }
            }

            return null;
        }

        /// <summary>
        /// Get tax table document for specified date.
        /// </summary>
        /// <param name="date">Date</param>
        /// <returns>Tax table document if any file found;otherwise -null</returns>
        public VALNEVIK.Huxley.API.Services.PayrollAU.TaxTableDocument GetTaxTableDocumentForDate(DateTime date)
        {
            // With DateTime.MinValue and -1, the newer check passes for any chosen file whose
            // version is zero or more.
            return GetTaxTableDocumentForDateIfNewer(date, DateTime.MinValue, -1, _companyFileVersion);
        }


        /// <summary>
        /// Parses xml into a tax table document
        /// </summary>
        /// <param name="path">path to the blob file</param>
        /// <returns>Tax table document containing the Tax Table and the Rebate Seniors Table</returns>
        internal VALNEVIK.Huxley.API.Services.PayrollAU.TaxTableDocument GetTaxTableDocumentFromPath(string path)
        {
            // A null or empty path returns null without calling blob storage.
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            using (var stream = new System.IO.MemoryStream())
            {
                _blobClient.DownloadBlobToStream(path, stream, DefaultBlobStorageTimeoutInSeconds);
                // The stream is rewound because the download leaves its position at the end, and
                // the parser reads from the current position.
                stream.Position = 0;
                return _parser.Parse(stream);
            }
        }

        /// <summary>
        /// The method returns true only when RevisionDate and Version are both present and parse.
        /// The minimum product version never affects the result. The date is parsed with
        /// DateTime.TryParse, which follows the current culture's date rules.
        /// </summary>
        private bool TryGetRevisionDateAndVersionFromTuple(Tuple<string, IDictionary<string, string>> blobTuple, out DateTime taxTableDataRevisionDate, out int taxTableDataVersion, out int minProductVersionMajor, out int minProductVersionMinor)
        {
            taxTableDataRevisionDate = DateTime.MinValue;
            taxTableDataVersion = 0;
            minProductVersionMajor = 0;
            minProductVersionMinor = 0;

            // This is called before the && chain, so the minimum version is filled in even when
            // the method returns false.
            GetVersionFromTuple(blobTuple, out minProductVersionMajor, out minProductVersionMinor);

            string revisionDateString, taxTableDataVersionString;
            return blobTuple.Item2.TryGetValue(RevisionDateKey, out revisionDateString)
                   && DateTime.TryParse(revisionDateString, out taxTableDataRevisionDate)
                   && blobTuple.Item2.TryGetValue(VersionKey, out taxTableDataVersionString)
                   && int.TryParse(taxTableDataVersionString, out taxTableDataVersion);
        }

        private static void GetVersionFromTuple(Tuple<string, IDictionary<string, string>> blobTuple, out int minProductVersionMajor, out int minProductVersionMinor)
        {
            // The 99999 defaults apply when the minimum version is missing or malformed. With
            // those defaults the date filter rejects the file for any product major version of
            // 99999 or below.
            minProductVersionMajor = 99999;
            minProductVersionMinor = 99999;

            string minProductVersion;
            blobTuple.Item2.TryGetValue(MinProductVersionKey, out minProductVersion);

            if (string.IsNullOrEmpty(minProductVersion))
            {
                return;
            }

            // Non-numeric parts are dropped before the count check. "2.x.3" becomes [2, 3], giving
            // major 2 and minor 3. "2.3.1" has three parts and "2" has one, so both keep the
            // defaults.
            var versionListString = minProductVersion.Split('.').Where(x => int.TryParse(x, out int outResult)).Select(int.Parse).ToList();

            if (versionListString.Count() != 2)
            {
                return;
            }

            minProductVersionMajor = versionListString.FirstOrDefault();
            minProductVersionMinor = versionListString.LastOrDefault();
        }
        
        private IEnumerable<TaxTableDataInfo> GetTaxTableDataInfos()
        {
            // In each tuple, Item1 is the blob URI and Item2 is its metadata.
            var allTaxTableDataFiles = _blobClient.GetAllBlobUriInContainerWithMetadata(_containerUri, DefaultBlobStorageTimeoutInSeconds);

            var result = new List<TaxTableDataInfo>();
            foreach (var blob in allTaxTableDataFiles)
            {
                DateTime taxTableDataRevisionDate;
                int taxTableDataVersion, majorProductVersion, minorProductVersion;
                // Blobs whose date or version metadata is missing or does not parse are skipped
                // without notice.
                if (TryGetRevisionDateAndVersionFromTuple(blob, out taxTableDataRevisionDate, out taxTableDataVersion, out majorProductVersion, out minorProductVersion))
                {
                    result.Add(new TaxTableDataInfo()
                    {
                        Uri = blob.Item1,
                        RevisionDate = taxTableDataRevisionDate,
                        Version = taxTableDataVersion,
                        MinProductMajorVersion = majorProductVersion,
                        MinProductMinorVersion = minorProductVersion
                    });
                }
            }

            return result;
        }

        private class TaxTableDataInfo
        {
            public string Uri { get; set; }
            public DateTime RevisionDate { get; set; }
            public int Version { get; set; }
            public int MinProductMajorVersion { get; set; }
            public int MinProductMinorVersion { get; set; }
        }
    }

}
