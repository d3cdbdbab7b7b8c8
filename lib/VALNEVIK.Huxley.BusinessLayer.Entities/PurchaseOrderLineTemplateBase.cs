using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A line of a PurchaseOrder template (the table of every kind); its place on the template is LineOrder.
    /// </summary>
    public abstract class PurchaseOrderLineTemplateBase : EntityBase, IPurchaseOrderLineTemplateBase, ISAPISaleLineProjection
    {
        public int PurchaseOrderTemplateId { get; set; }

        public int LineOrder { get; set; }

        public string Description { get; set; }
    }
}
