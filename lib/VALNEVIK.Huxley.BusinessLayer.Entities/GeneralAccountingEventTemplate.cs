using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A general journal template: the settings and lines that the journal entries made from it start with.
    /// IsCollected says whether the tax of its lines is tax collected (on sales) or paid (on purchases).
    /// </summary>
    public class GeneralAccountingEventTemplate : EntityBase, ISAPIGeneralAccountingEventTemplate
    {
        private bool _linesOrdered;

        public string Name { get; set; }

        public bool? SaveChanges { get; set; }

        public int? CategoryId { get; set; }

        public string Memo { get; set; }

        public bool TaxInclusiveAmounts { get; set; }

        public bool IsCollected { get; set; }

        [IncludeWithParent]
        public List<GeneralAccountingEventLineTemplate> LineItems { get; set; } = new List<GeneralAccountingEventLineTemplate>();

        /// <summary>
        /// The lines in their order on the template.
        /// </summary>
        [NotMapped]
        public IList<IGeneralAccountingEventLineTemplate> Lines
        {
            get
            {
                if (!_linesOrdered)
                {
                    LineItems = LineItems.OrderBy(l => l.LineOrder).ToList();
                    _linesOrdered = true;
                }
                return new InterfaceList<IGeneralAccountingEventLineTemplate, GeneralAccountingEventLineTemplate>(LineItems);
            }
        }

        public ISAPIGeneralAccountingEventTemplate Clone()
        {
            return CloneAs<ISAPIGeneralAccountingEventTemplate>();
        }

        public override EntityBase Duplicate()
        {
            var copy = (GeneralAccountingEventTemplate)base.Duplicate();
            copy.LineItems = LineItems.OrderBy(l => l.LineOrder).Select(l =>
            {
                var line = (GeneralAccountingEventLineTemplate)l.Duplicate();
                line.GeneralAccountingEventTemplateId = 0;
                return line;
            }).ToList();
            return copy;
        }
    }
}
