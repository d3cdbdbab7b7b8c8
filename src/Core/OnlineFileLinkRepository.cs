using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using VALNEVIK.Huxley.Core.API;
using VALNEVIK.Huxley.Core.Core;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;

namespace VALNEVIK.Huxley.Services.Core
{
	/// <summary>
	/// Keeps the link list in an XML file guarded by a machine-wide named mutex, so separate
	/// processes do not read and write it at once.
	/// </summary>
	public class OnlineFileLinkRepository : IOnlineFileLinkRepository
	{
		private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// The "Global\\" prefix puts the mutex in the global namespace, shared across sessions on
		/// the machine.
		/// </summary>
		private const string mutexNamePrefix = "Global\\HuxleyOnlineFileLinkRepositoryMutex";

		private readonly XmlSerializer _xmlSerializer;

		public OnlineFileLinkRepository()
		{
			_xmlSerializer = new XmlSerializer(typeof(OnlineFileLinks));
		}

		public OnlineFileLinks Load(string file)
		{
			Mutex mutex = null;
			try
			{
				// The name uses a stable hash of the path, so different casing of the same path gives
				// a different lock, and two paths with the same hash share one.
				mutex = new Mutex(false, GetMutexName(file));
				try
				{
					// A mutex can be acquired more than once by the same request. However, it needs to be released the same number of times it was acquired, so just make sure we use a finally block.
					mutex.WaitOne();
				}
				catch (AbandonedMutexException)
				{
					// We have acquired this mutex because the previous holder of the mutex did not release it before closing / crashing.
					// Proceed as normal and release this mutex when it is our turn.
				}

				// A missing file is not an error and gives an empty list.
				if (File.Exists(file))
				{
					using (var stream = new FileStream(file, FileMode.Open))
					{
						return _xmlSerializer.Deserialize(stream) as OnlineFileLinks;
					}
				}
			}
			catch (Exception ex)
			{
				// Any read or parse error is logged and swallowed, so a corrupt file looks empty.
				_logger.ErrorException("Error reading link file.", ex);
			}
			finally
			{
				if (mutex != null)
				{
					// If WaitOne threw anything but AbandonedMutexException, the mutex is not held
					// here and this release will throw.
					mutex.ReleaseMutex();
					mutex.Close();
				}
			}

			return new OnlineFileLinks();
		}

		public void Add(string file, OnlineFileLink link)
		{
			Mutex mutex = null;
			try
			{
				mutex = new Mutex(false, GetMutexName(file));
				try
				{
					// A mutex can be acquired more than once by the same request. However, it needs to be released the same number of times it was acquired, so just make sure we use a finally block.
					mutex.WaitOne();
				}
				catch (AbandonedMutexException)
				{
					// We have acquired this mutex because the previous holder of the mutex did not release it before closing / crashing.
					// Proceed as normal and release this mutex when it is our turn.
				}

				// The file is read under the mutex already held; a read or parse error is thrown
				// so the existing file is not overwritten.
				OnlineFileLinks links = LoadForWrite(file);
				// No duplicate check is made here; adding a link twice stores it twice.
				links.Add(link);
				SerializeToFile(file, links);
			}
			finally
			{
				if (mutex != null)
				{
					// Make sure we release this mutex.
					mutex.ReleaseMutex();
					mutex.Close();
				}
			}
		}

		public void Remove(string file, OnlineFileLink link)
		{
			Mutex mutex = null;
			try
			{
				mutex = new Mutex(false, GetMutexName(file));
				try
				{
					// A mutex can be acquired more than once by the same request. However, it needs to be released the same number of times it was acquired, so just make sure we use a finally block.
					mutex.WaitOne();
				}
				catch (AbandonedMutexException)
				{
					// We have acquired this mutex because the previous holder of the mutex did not release it before closing / crashing.
					// Proceed as normal and release this mutex when it is our turn.
				}

				OnlineFileLinks links = Load(file);
				if (links.Remove(link))
				{
					// The file is rewritten only when something was removed.
					SerializeToFile(file, links);
				}
			}
			finally
			{
				if (mutex != null)
				{
					// Make sure we release this mutex.
					mutex.ReleaseMutex();
					mutex.Close();
				}
			}
		}

		public void Update(string file, OnlineFileLink link)
		{
			Mutex mutex = null;
			try
			{
				mutex = new Mutex(false, GetMutexName(file));
				try
				{
					// A mutex can be acquired more than once by the same request. However, it needs to be released the same number of times it was acquired, so just make sure we use a finally block.
					mutex.WaitOne();
				}
				catch (AbandonedMutexException)
				{
					// We have acquired this mutex because the previous holder of the mutex did not release it before closing / crashing.
					// Proceed as normal and release this mutex when it is our turn.
				}

				OnlineFileLinks links = Load(file);
				// Links are matched by CompanyFileGuid only; if none matches the call does
				// nothing.
				OnlineFileLink l = links.FirstOrDefault(ofl => ofl.CompanyFileGuid == link.CompanyFileGuid);
				if (l == null)
				{
					return;
				}
				l.LocalFilePath = link.LocalFilePath;
				l.IsCheckedOut = link.IsCheckedOut;
				l.LastSynced = link.LastSynced;
				l.Interval = link.Interval;
				l.AutoSync = link.AutoSync;
				l.CheckoutRevision = link.CheckoutRevision;

				SerializeToFile(file, links);
			}
			finally
			{
				if (mutex != null)
				{
					// Make sure we release this mutex.
					mutex.ReleaseMutex();
					mutex.Close();
				}
			}
		}

		private static string GetMutexName(string file)
		{
			uint hash = 17;
			foreach (char c in file)
			{
				hash = unchecked(hash * 31 + c);
			}
			return mutexNamePrefix + hash;
		}

		private OnlineFileLinks LoadForWrite(string file)
		{
			if (!File.Exists(file))
			{
				return new OnlineFileLinks();
			}
			using (var stream = new FileStream(file, FileMode.Open))
			{
				return _xmlSerializer.Deserialize(stream) as OnlineFileLinks;
			}
		}

		private void SerializeToFile(string file, OnlineFileLinks links)
		{
			// FileMode.Create truncates first, so a failure during serialization leaves a partial
			// file.
			using (var stream = new FileStream(file, FileMode.Create))
			{
				_xmlSerializer.Serialize(stream, links);
			}
		}
	}
}
