using System;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Services.Helpers.ImportExportService;

namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport.Entities
{
    /// <summary>
    /// Marks a property that import and export read or write, with its label and where it applies.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class ImportExportAttribute : Attribute
    {
        public ImportExportAttributeName Attribute { get; set; }

        public string Label { get; set; }

        public bool CanExport { get; set; }

        public bool IsMandatory { get; set; }

        public int KeyGroup { get; set; }

        public ComplianceRegion Region { get; set; }

        public ProductCode Product { get; set; }
    }
}
