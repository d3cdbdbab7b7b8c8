/*
 * Keeps the links between online company files, named by Guid, and the paths of their local
 * copies. Lookups run both ways, from an online Guid to a local path and from a local path to a
 * Guid. A data file Guid also maps to a company file Guid. Per online file it also tracks the
 * check-out state and revision, the last-synced date and the auto-sync flag.
 */
using System;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.API.Services.Core
{
    /// <summary>
    /// The links between online company files and their synced local copies.
    /// </summary>
    public interface ISyncLinkCreationService
    {
        bool IsSyncEnabled(string localFilePath);

        bool IsAutoSyncEnabled(Guid onlineCompanyFileGuid);

        void AddSyncLinkEntry(Guid onlineCompanyFileGuid, Guid onlineCompanyFileDataFileGuid, string localFilePath);

        void RemoveSyncLinkEntry(Guid onlineCompanyFileGuid, string localFilePath);

        string GetLocalFilePathForOnlineFile(Guid onlineCompanyFileGuid);

        Guid GetCompanyFileGuidForLocalFile(string localFilePath);

        double GetIntervalForOnlineFile(Guid onlineCompanyFileGuid);

        List<string> GetSyncLinkLocalFiles();

        bool HasExistingSyncLinkEntry(string proposedFileName);

        Guid GetCompanyFileGuidForDataFileGuid(Guid dataFileGuid);

        /// <summary>
        /// Takes the revision at which the file is checked out;
        /// GetOnlineCompanyFileCheckOutRevision reads a revision back by company Guid.
        /// </summary>
        void CheckOutOnlineFile(Guid onlineCompanyFileGuid, int checkoutRevision);

        void CheckInOnlineFile(Guid onlineCompanyFileGuid);

        void UndoCheckOutOnlineFile(Guid onlineCompanyFileGuid);

        bool IsCompanyFileCheckedOut(string localFilePath);

        /// <summary>
        /// Takes no date, while the overload below sets the exact lastSynced value passed in.
        /// </summary>
        void UpdateLastSynced(Guid onlineCompanyFileGuid);

        void UpdateLastSynced(Guid onlineCompanyFileGuid, DateTime lastSynced);

        void UpdateAutoSync(Guid onlineCompanyFileGuid, bool autoSync);

        /// <summary>
        /// Returns DateTime?, so callers must handle null; the overload below looks the date up by
        /// local path instead.
        /// </summary>
        DateTime? GetLastSyncedDate(Guid onlineCompanyFileGuid);

        DateTime? GetLastSyncedDate(string localFilePath);

        bool GetOnlineCompanyFileCheckOutStatus(Guid companyGuid);

        int GetOnlineCompanyFileCheckOutRevision(Guid companyGuid);

        bool IsFileExistInOnlineFileLink(Guid companyGuid);
    }
}
