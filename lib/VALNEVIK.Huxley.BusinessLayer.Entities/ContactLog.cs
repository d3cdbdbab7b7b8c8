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



        public ISAPIContactLog Clone()
        {
            return CloneAs<ISAPIContactLog>();
        }
    }
}
