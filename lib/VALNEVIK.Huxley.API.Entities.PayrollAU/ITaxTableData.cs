using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A tax table data of the company file.
    /// </summary>
    public interface ITaxTableData : IAggregateRoot
    {
        int Id { get; }

        DateTime RevisionDate { get; set; }

        int DataVersion { get; set; }

        int FormatVersion { get; set; }

        int MinProductMajorVersion { get; set; }

        int MinProductMinorVersion { get; set; }

        string Data { get; set; }
    }
}
