/*
 * A tax table with its description, revision date and lines. TaxLines builds a new InterfaceList
 * over the stored Lines on each read, so the lines appear as the line interface.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A tax table of the company file.
    /// </summary>
    public class TaxTable : EntityBase, ISAPITaxTable
    {
        public ISAPITaxTable Clone()
        {
            return CloneAs<ISAPITaxTable>();
        }

        public string Description { get; set; }

        public DateTime RevisionDate { get; set; }

        public List<TaxTableLine> Lines { get; set; } = new List<TaxTableLine>();

        [NotMapped]
        public IList<ITaxTableLine> TaxLines => new InterfaceList<ITaxTableLine, TaxTableLine>(Lines);
    }
}
