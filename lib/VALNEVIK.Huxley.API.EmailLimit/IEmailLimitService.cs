using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Notification;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.EmailLimit
{
    public interface IEmailLimitService : IService
    {
        /// <summary>
        /// Whether the file may send email to these recipients (counted by kind of document); when not, why.
        /// </summary>
        (bool CanSend, IValidationResult ValidationResults) CanSendEmail(IDictionary<EmailResourceType, int> dicOfRecipients, IList<string> subjects, IList<string> messages);
    }
}
