using System;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The key data a company file gets when it is created; the database keys derive from it.
    /// </summary>
    public interface ISAPIFileKeyData
    {
        int FileKeyId { get; }

        string FileKeyStr { get; }

        DateTime FileCreationDate { get; }
    }
}
