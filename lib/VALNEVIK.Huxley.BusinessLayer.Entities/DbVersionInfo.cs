using System;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// One row for each schema a company file has had: the newest row is its current schema.
    /// </summary>
    public class DbVersionInfo : EntityBase
    {
        public int SchemaMajorVersion { get; set; }

        public int SchemaMinorVersion { get; set; }

        public string ApplicationVersion { get; set; }

        public int? FeatureSetMask { get; set; }

        public DateTime DateCreated { get; set; }
    }
}
