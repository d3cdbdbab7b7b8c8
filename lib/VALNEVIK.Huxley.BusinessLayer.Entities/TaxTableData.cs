/*
 * Stores one tax table data record: its revision date, data and format versions, the lowest
 * product version it needs, and the data as a single string. Clone copies it through CloneAs.
 */
using System;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A tax table data of the company file.
    /// </summary>
    public class TaxTableData : EntityBase, ISAPITaxTableData
    {
        public ISAPITaxTableData Clone()
        {
            return CloneAs<ISAPITaxTableData>();
        }

        public DateTime RevisionDate { get; set; }

        public int DataVersion { get; set; }

        public int FormatVersion { get; set; }

        public int MinProductMajorVersion { get; set; }

        public int MinProductMinorVersion { get; set; }

        public string Data { get; set; }
    }
}
