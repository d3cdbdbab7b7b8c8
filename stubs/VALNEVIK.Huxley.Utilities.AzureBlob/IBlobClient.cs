using System;
using System.Collections.Generic;
using System.IO;

// Stands in for the client of the cloud blob store that publishes the tax table files.

namespace VALNEVIK.Huxley.Utilities.AzureBlob
{
    /// <summary>
    /// Lists and downloads the blobs of a container.
    /// </summary>
    public interface IBlobClient
    {
        IEnumerable<Tuple<string, IDictionary<string, string>>> GetAllBlobUriInContainerWithMetadata(string containerUri, int timeoutInSeconds);

        void DownloadBlobToStream(string blobUri, Stream target, int timeoutInSeconds);
    }
}
