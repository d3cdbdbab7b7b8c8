/*
 * Reads and writes entries in a link file named OnlineLinkFiles.mylnk inside the sync folder.
 * Storage is delegated to a repository, and the folder location comes from the sync file
 * operations. Every call rebuilds the file path from the current sync folder and passes it to the
 * repository, so this class keeps no entries between calls.
 */
using System;
using System.IO;
using System.Linq;
using Huxley.Sync.Client;
using VALNEVIK.Huxley.Core.API;
using VALNEVIK.Huxley.Core.Core;

namespace VALNEVIK.Huxley.Services.Core
{
    /// <summary>
    /// The <see cref="OnlineFileLinkManager"/> provides sync functionality for the entries in the OnlineLinkFiles.mylnk file
    /// </summary>
    public class OnlineFileLinkManager : IOnlineFileLinkManager
    {
        private const string FileName = "OnlineLinkFiles.mylnk";
        private readonly IOnlineFileLinkRepository _repository;
        private readonly ISyncFileOperations _syncFileOperations;

        public OnlineFileLinkManager()
            : this(new OnlineFileLinkRepository(),
                   new SyncFileOperations())
        { }

        /// <summary>
        /// Both dependencies are required; the null checks run in order, so a null repository is
        /// reported even when the file operations are also null.
        /// </summary>
        public OnlineFileLinkManager(IOnlineFileLinkRepository repository,
                                     ISyncFileOperations syncFileOperations)
        {
            if (repository == null)
            {
                throw new ArgumentNullException("repository");
            }
            _repository = repository;
            if (syncFileOperations == null)
            {
                throw new ArgumentNullException("syncFileOperations");
            }
            _syncFileOperations = syncFileOperations;
        }

        public OnlineFileLinks GetOnlineFileLinks()
        {
            return _repository.Load(GetLinkFileName());
        }

        /// <summary>
        /// Acts as an upsert keyed on CompanyFileGuid: the file is loaded first, then an entry with
        /// the same guid is updated, otherwise the link is added.
        /// </summary>
        public void SaveOnlineFileLink(OnlineFileLink onlineFileLink)
        {
            var linkFileName = GetLinkFileName();
            if (_repository.Load(linkFileName).Any(link => link.CompanyFileGuid == onlineFileLink.CompanyFileGuid))
            {
                _repository.Update(linkFileName, onlineFileLink);
            }
            else
            {
                _repository.Add(linkFileName, onlineFileLink);
            }
        }

        public void RemoveOnlineFileLink(OnlineFileLink onlineFileLink)
        {
            var linkFileName = GetLinkFileName();
            _repository.Remove(linkFileName, onlineFileLink);
        }

        private string GetLinkFileName()
        {
            return Path.Combine(_syncFileOperations.SyncFolderAbsolutePath, FileName);
        }
    }
}
