using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A line of a purchase template (the table of every kind); its place on the template is LineOrder.
    /// </summary>
    public abstract class PurchaseEventLineTemplateBase : EntityBase, IPurchaseEventLineTemplate
    {
        public int PurchaseEventTemplateId { get; set; }

        public int LineOrder { get; set; }

        public string Description { get; set; }
    }
}
