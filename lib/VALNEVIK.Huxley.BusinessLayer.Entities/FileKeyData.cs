using System;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The key data that a company file is made with; the file's database keys derive from it.
    /// </summary>
    public class FileKeyData : EntityBase, ISAPIFileKeyData
    {
        [NotMapped]
        public int FileKeyId => RecordID;

        public string FileKeyStr { get; set; }

        public DateTime FileCreationDate { get; set; }
    }
}
