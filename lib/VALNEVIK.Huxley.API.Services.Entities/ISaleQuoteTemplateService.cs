/*
 * Defines the contract for a service over sale quote templates, on top of the generic
 * business-object service for ISaleQuoteTemplate. Its shape matches the sale order template
 * service: typed line factories, including time billing, plus conversions between a template and
 * an ISaleQuote in both directions. It also has a validation check on a quote and a copy of a
 * quote into an existing template. Several line return types are written with their full
 * namespace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Dynamic.Repositories;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Repositories;
using VALNEVIK.Huxley.API.Repositories.OPF;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.API.Services.Help;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Decorators;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.BusinessLayer.Queries.TargetFiles;
using VALNEVIK.Huxley.Entities;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Extensions;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Queries;
using VALNEVIK.Huxley.Services.API.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.Services.API.Queries.Common;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Tax;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    /// <summary>
    /// The SaleQuoteTemplate service.
    /// </summary>
    public interface ISaleQuoteTemplateService : IBusinessObjectService<ISaleQuoteTemplate>
    {
        ISaleQuoteLineTemplate GetNewLine();

        /// <summary>
        /// The return type is written in full because VALNEVIK.Huxley.API.Entities.Lines is not
        /// among this file's using directives. Unqualified line types such as
        /// ISaleQuoteFreightLineTemplate resolve through the namespaces that are imported. Removing
        /// the prefix would fail to compile unless that namespace is added.
        /// </summary>
        VALNEVIK.Huxley.API.Entities.Lines.ISaleQuoteItemLineTemplate GetNewItemLine();

        VALNEVIK.Huxley.API.Entities.Lines.ISaleQuoteFinancialLineTemplate GetNewFinancialLine();

        ISaleQuoteFreightLineTemplate GetNewFreightLine();

        VALNEVIK.Huxley.API.Entities.Lines.ISaleQuoteSubTotalLineTemplate GetNewSubTotalLine();

        ISaleQuoteHeaderLineTemplate GetNewHeaderLine();

        VALNEVIK.Huxley.API.Entities.Lines.ISaleQuoteTimeBillingLineTemplate GetNewTimeBillingLine();

        VALNEVIK.Huxley.API.Entities.Lines.ISaleQuoteMiscellaneousLineTemplate GetNewMiscellaneousLine();

        VALNEVIK.Huxley.API.Entities.Lines.ISaleQuoteProfessionalLineTemplate GetNewProfessionalLine();

        /// <summary>
        /// Template-to-quote direction, the reverse of CreateTemplateFromEvent.
        /// </summary>
        ISaleQuote CreateEventFromTemplate(ISaleQuoteTemplate template);

        ISaleQuoteTemplate CreateTemplateFromEvent(ISaleQuote actualEvent);

        /// <summary>
        /// Returns IValidationResult items for the quote rather than a template.
        /// </summary>
        IEnumerable<IValidationResult> ValidateTemplateFromEvent(ISaleQuote evt);

        ISaleQuoteTemplate GetNewItem(ISaleQuoteTemplate template);

        /// <summary>
        /// Returns nothing, so the only effect is the change written into destTemplate.
        /// </summary>
        void CopyEventToTemplate(ISaleQuote sourceEvent, ISaleQuoteTemplate destTemplate);
    }
}
