using System;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A company file's licence: the serial number it runs under and the id of its data.
    /// </summary>
    public interface ILicence
    {
        string SerialNumber { get; }

        Guid? DataFileGuid { get; }
    }
}
