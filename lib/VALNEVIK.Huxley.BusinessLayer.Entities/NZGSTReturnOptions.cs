using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The GST return options of a company file (one record).
    /// </summary>
    public class NZGSTReturnOptions : EntityBase, ISAPINZGSTReturnOptions
    {
        public DateTime? LastReportingDate { get; set; }

        public ISAPINZGSTReturnOptions Clone()
        {
            return CloneAs<ISAPINZGSTReturnOptions>();
        }
    }
}
