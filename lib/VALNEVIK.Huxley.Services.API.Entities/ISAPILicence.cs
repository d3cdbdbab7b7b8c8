using System;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The licence of an open company file: the id of its data file.
    /// </summary>
    public interface ISAPILicence
    {
        Guid? DataFileGuid { get; }
    }
}
