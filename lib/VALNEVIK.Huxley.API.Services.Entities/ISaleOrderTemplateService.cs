/*
 * Defines the contract for a service over sale order templates, on top of the generic
 * business-object service for ISaleOrderTemplate. Parameterless factories each return one typed
 * template line, including a time-billing line. Other methods build a sale order from a template,
 * build a template from a sale order, copy an order into an existing template, and validate an
 * order for template use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Tax;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    /// <summary>
    /// The SaleOrderTemplate service.
    /// </summary>
    public interface ISaleOrderTemplateService : IBusinessObjectService<ISaleOrderTemplate>
    {
        ISaleOrderLineTemplate GetNewLine();

        ISaleOrderItemLineTemplate GetNewItemLine();

        ISaleOrderFinancialLineTemplate GetNewFinancialLine();

        ISaleOrderFreightLineTemplate GetNewFreightLine();

        ISaleOrderSubTotalLineTemplate GetNewSubTotalLine();

        ISaleOrderHeaderLineTemplate GetNewHeaderLine();

        /// <summary>
        /// This time-billing factory has no counterpart in the purchase quote template service.
        /// </summary>
        ISaleOrderTimeBillingLineTemplate GetNewTimeBillingLine();

        ISaleOrderMiscellaneousLineTemplate GetNewMiscellaneousLine();

        ISaleOrderProfessionalLineTemplate GetNewProfessionalLine();

        ISaleOrder CreateEventFromTemplate(ISaleOrderTemplate template);

        ISaleOrderTemplate CreateTemplateFromEvent(ISaleOrder actualEvent);

        /// <summary>
        /// Takes the same ISaleOrder type as CreateTemplateFromEvent but returns a sequence of
        /// IValidationResult instead of a template.
        /// </summary>
        IEnumerable<IValidationResult> ValidateTemplateFromEvent(ISaleOrder evt);

        ISaleOrderTemplate GetNewItem(ISaleOrderTemplate template);

        /// <summary>
        /// Mutates destTemplate in place and returns nothing, unlike CreateTemplateFromEvent, which
        /// returns a new template.
        /// </summary>
        void CopyEventToTemplate(ISaleOrder sourceEvent, ISaleOrderTemplate destTemplate);
    }
}
