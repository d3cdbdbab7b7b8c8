using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

// Stands in for the client of the cloud blob store that publishes the tax table files. The cloud store cannot be
// reached here: a container is a local folder, a blob one of its files, and a blob's metadata the key=value lines
// of the file beside it named <blob>.metadata. A container that is no local folder holds no blobs.

namespace VALNEVIK.Huxley.Utilities.AzureBlob
{
    /// <summary>
    /// The blob store over local folders.
    /// </summary>
    public class BlobClient : IBlobClient
    {
        private const string MetadataSuffix = ".metadata";

        public IEnumerable<Tuple<string, IDictionary<string, string>>> GetAllBlobUriInContainerWithMetadata(string containerUri, int timeoutInSeconds)
        {
            if (string.IsNullOrEmpty(containerUri) || !Directory.Exists(containerUri))
            {
                return Enumerable.Empty<Tuple<string, IDictionary<string, string>>>();
            }
            return Directory.GetFiles(containerUri)
                .Where(f => !f.EndsWith(MetadataSuffix, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Tuple.Create(f, ReadMetadata(f + MetadataSuffix)))
                .ToList();
        }

        public void DownloadBlobToStream(string blobUri, Stream target, int timeoutInSeconds)
        {
            using (var source = File.OpenRead(blobUri))
            {
                source.CopyTo(target);
            }
        }

        private static IDictionary<string, string> ReadMetadata(string path)
        {
            var metadata = new Dictionary<string, string>();
            if (File.Exists(path))
            {
                foreach (var line in File.ReadAllLines(path))
                {
                    var at = line.IndexOf('=');
                    if (at > 0)
                    {
                        metadata[line.Substring(0, at).Trim()] = line.Substring(at + 1).Trim();
                    }
                }
            }
            return metadata;
        }
    }
}
