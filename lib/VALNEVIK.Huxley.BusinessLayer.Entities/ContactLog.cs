using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class ContactLog : EntityBase, ISAPIContactLog
    {
        public int CardId { get; set; }

        public DateTime ContactDate { get; set; }

        public string Notes { get; set; }

        public string ContactName { get; set; }

        /// <summary>When the card is to be contacted again.</summary>
        public DateTime? NextContactDate { get; set; }

        /// <summary>How long the contact took (minutes).</summary>
        public int ElapseTime { get; set; }



        public ISAPIContactLog Clone()
        {
            return CloneAs<ISAPIContactLog>();
        }
    }
}
