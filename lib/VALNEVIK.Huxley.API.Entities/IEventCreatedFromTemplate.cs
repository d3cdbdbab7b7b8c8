using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// What a schedule run reports for one transaction created (or to be created) from a template.
    /// </summary>
    public interface IEventCreatedFromTemplate
    {
        string Memo { get; set; }

        ActionTemplateType ActionType { get; set; }

        AlertType Alert { get; set; }

        DateTime? LastPosted { get; set; }

        IMutableAmount Amount { get; }

        int EventId { get; set; }

        bool NotifyUser { get; set; }

        int NotifyUserId { get; set; }
    }
}
