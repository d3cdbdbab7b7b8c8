/*
 * Answers questions about, and records changes to, the links between online company files and
 * local files by querying and saving entries through an online file link manager. Lookups by
 * online file use an exact CompanyFileGuid match, and lookups by local file use a case-insensitive
 * path comparison; each takes the first matching entry. Updates read, modify and write: the entry
 * is fetched with GetOnlineFileLink, its fields are changed, and it is passed back to
 * SaveOnlineFileLink, which in OnlineFileLinkManager updates it because its guid is already
 * present. The update methods and two lookups log and throw when nothing matches, while the other
 * queries return null, zero, false or Guid.Empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Huxley.Sync.Client;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Computer.API;
using VALNEVIK.Huxley.Core.API;
using VALNEVIK.Huxley.Core.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using VALNEVIK.Huxley.VersionIndependent.Utilities;
using VALNEVIK.Huxley.DataAccessLayer;
using System.IO;
using VALNEVIK.Huxley.Utilities.Conversion;
using VALNEVIK.Huxley.BusinessLayer.FileUtilities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Data;
using System.Data;

namespace VALNEVIK.Huxley.Services.Core
{
    /// <summary>
    /// The SyncLinkCreation manages the logic associated with deciding when to create a VALNEVIK Live sync link file.
    /// </summary>
    [RegisterProfiledType(typeof(ISyncLinkCreationService))]
    public class SyncLinkCreationService : ServiceBase, ISyncLinkCreationService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IOnlineFileLinkManager _onlineFileLinkManager;

        /// <summary>
        /// Passes a null application to the base service and uses a default OnlineFileLinkManager.
        /// </summary>
        public SyncLinkCreationService() : this(null)
        { }

        public SyncLinkCreationService(IApplication application)
            : base(application)
        {
            _onlineFileLinkManager = new OnlineFileLinkManager();
        }

        /// <summary>
        /// Lets a caller supply the link manager instead of the default one.
        /// </summary>
        public SyncLinkCreationService(IOnlineFileLinkManager onlineFileLinkManager, IApplication application) : base(application)
        {
            _onlineFileLinkManager = onlineFileLinkManager;
        }

        /// <summary>
        /// Case-insensitive path match; a null path matches only entries whose LocalFilePath is
        /// also null.
        /// </summary>
        public bool IsSyncEnabled(string localFilePath)
        {
            return _onlineFileLinkManager.GetOnlineFileLinks().Any(x => string.Equals(x.LocalFilePath,
                                                                                       localFilePath,
                                                                                       StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Auto sync applies only when an entry exists, has AutoSync on, is not checked out and has
        /// a non-blank local path; an entry with AutoSync on but IsCheckedOut true yields false.
        /// </summary>
        public bool IsAutoSyncEnabled(Guid onlineCompanyFileGuid)
        {
            var onlineFileLink = GetOnlineFileLink(onlineCompanyFileGuid);
            return onlineFileLink != null &&
                    onlineFileLink.AutoSync && !onlineFileLink.IsCheckedOut
                   && !string.IsNullOrWhiteSpace(onlineFileLink.LocalFilePath);
        }

        /// <summary>
        /// With the default manager this goes through the upsert, so adding a guid that already has
        /// an entry updates that entry instead of creating a second one.
        /// </summary>
        public void AddSyncLinkEntry(Guid onlineCompanyFileGuid, Guid onlineCompanyFileDataFileGuid, string localFilePath)
        {
            _onlineFileLinkManager.SaveOnlineFileLink(new OnlineFileLink(onlineCompanyFileGuid, onlineCompanyFileDataFileGuid, localFilePath));
        }

        /// <summary>
        /// Builds a link from just the guid and path for the manager to locate and remove the
        /// matching entry.
        /// </summary>
        public void RemoveSyncLinkEntry(Guid onlineCompanyFileGuid, string localFilePath)
        {
            _onlineFileLinkManager.RemoveOnlineFileLink(new OnlineFileLink(onlineCompanyFileGuid, localFilePath));
        }

        public string GetLocalFilePathForOnlineFile(Guid onlineCompanyFileGuid)
        {
            var onlineFileLink = GetOnlineFileLink(onlineCompanyFileGuid);
            return onlineFileLink != null ? onlineFileLink.LocalFilePath : null;
        }

        /// <summary>
        /// Unlike the guid-based lookups, a missing local path is treated as a caller error: the
        /// ArgumentException is logged and then thrown.
        /// </summary>
        public Guid GetCompanyFileGuidForLocalFile(string localFilePath)
        {
            var onlineFileLinkEntry = _onlineFileLinkManager.GetOnlineFileLinks()
                                        .FirstOrDefault(l => string.Equals(l.LocalFilePath, localFilePath, StringComparison.InvariantCultureIgnoreCase));
            if (onlineFileLinkEntry == null)
            {
                var message = $"The local file \"{localFilePath}\" was not found in the sync link file";
                var exception = new ArgumentException(message,nameof(localFilePath));
                Logger.ErrorException(message,exception);
                throw exception;
            }
            return onlineFileLinkEntry.CompanyFileGuid;
        }

        /// <summary>
        /// Returns 0 when no entry matches, which cannot be told apart from an entry whose Interval
        /// is 0.
        /// </summary>
        public double GetIntervalForOnlineFile(Guid onlineCompanyFileGuid)
        {
            var onlineFileLink = GetOnlineFileLink(onlineCompanyFileGuid);
            return onlineFileLink != null ? onlineFileLink.Interval : 0;
        }

        public List<string> GetSyncLinkLocalFiles()
        {
            return _onlineFileLinkManager.GetOnlineFileLinks().Select(p => p.LocalFilePath).ToList();
        }

        /// <summary>
        /// Compares only the file name without directory or extension, ignoring case, so a stored
        /// path like C:\Data\Books.dat matches a proposed name of books but not books.dat.
        /// </summary>
        public bool HasExistingSyncLinkEntry(string proposedFileName)
        {
            List<string> files = GetSyncLinkLocalFiles();
            return files.Any(k => String.Compare(Path.GetFileNameWithoutExtension(k), proposedFileName, StringComparison.InvariantCultureIgnoreCase) == 0);
        }

        /// <summary>Gets the companyFileGuid from syncLink file for the input DataFileGuid.</summary>
        /// <returns>Returns companyFileGuid.</returns>
        public Guid GetCompanyFileGuidForDataFileGuid(Guid dataFileGuid)
        {
            // Returns Guid.Empty when no entry has that data file id, so callers must test for it
            // rather than catch an exception.
            var onlineFileLinkEntry = _onlineFileLinkManager.GetOnlineFileLinks()
                                        .FirstOrDefault(l => l.OnlineCompanyFileDataFileId == dataFileGuid);
            return onlineFileLinkEntry != null ? onlineFileLinkEntry.CompanyFileGuid : Guid.Empty;
        }
        public void CheckOutOnlineFile(Guid onlineCompanyFileGuid, int checkoutRevision)
        {
            var onlineFile = GetOnlineFileLink(onlineCompanyFileGuid);
            if (onlineFile == null)
            {
                var message = $"The online file \"{onlineCompanyFileGuid}\" was not found in the sync link file";
                var exception = new ArgumentException(message, "onlineCompanyFileGuid");
                Logger.LogException(LogLevel.Error,message,exception);
                throw exception;
            }
            // Marks the entry checked out and records the revision taken, which
            // GetOnlineCompanyFileCheckOutRevision later returns; while this flag is set,
            // IsAutoSyncEnabled reports false.
            onlineFile.IsCheckedOut = true;
            onlineFile.CheckoutRevision = checkoutRevision;
            _onlineFileLinkManager.SaveOnlineFileLink(onlineFile);
        }

        public void CheckInOnlineFile(Guid onlineCompanyFileGuid)
        {
            var onlineFile = GetOnlineFileLink(onlineCompanyFileGuid);
            if (onlineFile == null)
            {
                var message = $"The online file \"{onlineCompanyFileGuid}\" was not found in the sync link file";
                var exception = new ArgumentException(message, nameof(onlineCompanyFileGuid));
                Logger.LogException(LogLevel.Error, message, exception);
                throw exception;
            }
            // Clearing the flag also resets the revision to 0, so after check-in the stored
            // revision no longer reflects the last checkout.
            onlineFile.IsCheckedOut = false;
            onlineFile.CheckoutRevision = 0;
            _onlineFileLinkManager.SaveOnlineFileLink(onlineFile);
        }

        public void UndoCheckOutOnlineFile(Guid onlineCompanyFileGuid)
        {
            // Undoing a checkout and checking in store the same state: the flag is cleared and the
            // revision is 0.
            CheckInOnlineFile(onlineCompanyFileGuid);
        }

        public bool IsCompanyFileCheckedOut(string localFilePath)
        {
            var thisEntry = _onlineFileLinkManager.GetOnlineFileLinks().FirstOrDefault(l => string.Equals(l.LocalFilePath, localFilePath, StringComparison.InvariantCultureIgnoreCase));
            return thisEntry != null && thisEntry.IsCheckedOut;
        }

        public void UpdateLastSynced(Guid onlineCompanyFileGuid)
        {
            // Stamps the entry with the current time from DateUtility.NowForClient.
            UpdateLastSynced(onlineCompanyFileGuid, DateUtility.NowForClient());
        }

        public void UpdateLastSynced(Guid onlineCompanyFileGuid, DateTime lastSynced)
        {
            // A missing entry here raises InvalidOperationException rather than the
            // ArgumentException used by the check-out methods.
            var onlineFileLink = GetOnlineFileLink(onlineCompanyFileGuid);
            if (onlineFileLink == null)
            {
                var message = $"The online file \"{onlineCompanyFileGuid}\" was not found in the sync link file";
                var exception = new InvalidOperationException(message);
                Logger.LogException(LogLevel.Error,message,exception);
                throw exception;
            }
            onlineFileLink.LastSynced = lastSynced;
            _onlineFileLinkManager.SaveOnlineFileLink(onlineFileLink);
        }

        public void UpdateAutoSync(Guid onlineCompanyFileGuid, bool autoSync)
        {
            var onlineFileLink = GetOnlineFileLink(onlineCompanyFileGuid);
            if (onlineFileLink == null)
            {
                var message = $"The online file \"{onlineCompanyFileGuid}\" was not found in the sync link file";
                var exception = new InvalidOperationException(message);
                Logger.LogException(LogLevel.Error, message, exception);
                throw exception;
            }
            onlineFileLink.AutoSync = autoSync;
            _onlineFileLinkManager.SaveOnlineFileLink(onlineFileLink);
        }

        public DateTime? GetLastSyncedDate(Guid onlineCompanyFileGuid)
        {
            var onlineFileLink = GetOnlineFileLink(onlineCompanyFileGuid);
            return onlineFileLink != null ? onlineFileLink.LastSynced : (DateTime?)null;
        }

        /// <summary>
        /// Same case-insensitive path match as IsSyncEnabled; returns null when the path is not
        /// linked.
        /// </summary>
        public DateTime? GetLastSyncedDate(string localFilePath)
        {
            var onlineFileLink = _onlineFileLinkManager.GetOnlineFileLinks()
                                                        .FirstOrDefault(l => string.Equals(l.LocalFilePath, localFilePath,
                                                                                           StringComparison.InvariantCultureIgnoreCase));
            return onlineFileLink != null ? onlineFileLink.LastSynced : (DateTime?)null;
        }

        internal OnlineFileLink GetOnlineFileLink(Guid onlineCompanyFileGuid)
        {
            // Returns the first entry with that CompanyFileGuid, or null; the guid-based public
            // methods build on this.
            return _onlineFileLinkManager.GetOnlineFileLinks().FirstOrDefault(l => l.CompanyFileGuid == onlineCompanyFileGuid);
        }

        public bool GetOnlineCompanyFileCheckOutStatus(Guid companyGuid)
        {
            // Projecting to bool before FirstOrDefault means an unknown guid yields false, the
            // same answer as an entry that is not checked out.
            return _onlineFileLinkManager.GetOnlineFileLinks().Where(l => l.CompanyFileGuid == companyGuid).Select(l => l.IsCheckedOut).FirstOrDefault();
        }

        public int GetOnlineCompanyFileCheckOutRevision(Guid companyGuid)
        {
            // Unlike the status query above, an unknown guid here is logged and throws instead of
            // returning a default.
            var fileLink = GetOnlineFileLink(companyGuid);
            if (fileLink == null)
            {
                var message = $"CompanyFile {companyGuid} is not available.";
                var exception = new InvalidOperationException(message);
                Logger.LogException(LogLevel.Error, message, exception);
                throw exception;
            }
            return fileLink.CheckoutRevision;
        }

        public bool IsFileExistInOnlineFileLink(Guid companyGuid)
        {
            // Plain existence check by guid; the entry's other fields are not examined.
            return _onlineFileLinkManager.GetOnlineFileLinks().Any(l => l.CompanyFileGuid == companyGuid);
        }
    }
}
