/*
 * Adds a nullable account, a nullable job and a description to the base template line's tax code
 * and amount; the finance charge line template derives from it and adds nothing.
 */
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A line of a CashPaymentEvent template.
    /// </summary>
    public interface ICashPaymentEventLineTemplate : ICashPaymentEventLineTemplateBase
    {
        int? AccountId { get; set; }

        int? JobId { get; set; }

        string Description { get; set; }
    }
}
