using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The GST return options of a company file (one record).
    /// </summary>
    public class NZGSTReturnOptions : EntityBase, INZGSTReturnOptions
    {
        public DateTime? LastReportingDate { get; set; }
    }
}
