using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A line of a sale template (the table of every kind); its place on the template is LineOrder.
    /// </summary>
    public abstract class SaleEventLineTemplateBase : EntityBase, ISaleEventLineTemplate, VALNEVIK.Huxley.Services.API.Entities.ISAPISaleLineProjection
    {
        public int SaleEventTemplateId { get; set; }

        public int LineOrder { get; set; }

        public string Description { get; set; }
    }
}
