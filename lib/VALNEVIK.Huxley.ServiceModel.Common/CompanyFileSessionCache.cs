/*
 * Keeps one process-wide map from login session id to its open company file. The map is a
 * ConcurrentDictionary, so adds, removes and lookups may come from several threads.
 */
using System.Collections.Concurrent;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.ServiceModel.Common
{
    /// <summary>
    /// The open company file of each login session, by session id.
    /// </summary>
    public static class CompanyFileSessionCache
    {
        private static readonly ConcurrentDictionary<string, ISAPICompanyFile> Sessions = new ConcurrentDictionary<string, ISAPICompanyFile>();

        public static void AddSession(string sessionId, ISAPICompanyFile companyFile)
        {
            // Assigning through the indexer replaces any file already stored under this id instead
            // of throwing.
            Sessions[sessionId] = companyFile;
        }

        /// <summary>
        /// Removes the entry only while the id still maps to this same file, so a session re-added
        /// with another file is kept.
        /// </summary>
        public static void RemoveSession(string sessionId, ISAPICompanyFile companyFile)
        {
            ((System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<string, ISAPICompanyFile>>)Sessions)
                .Remove(new System.Collections.Generic.KeyValuePair<string, ISAPICompanyFile>(sessionId, companyFile));
        }

        public static ISAPICompanyFile GetCompanyFile(string sessionId)
        {
            ISAPICompanyFile companyFile;
            return Sessions.TryGetValue(sessionId, out companyFile) ? companyFile : null;
        }
    }
}
