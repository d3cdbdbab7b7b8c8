// Stand-in for the trust-policy component (a separate assembly, Huxley.TrustPolicy, that EmailLimitService loads by
// name) which limits the email a company file may send. The name is resolved to this assembly. It applies one limit
// from its settings: the recipients of one send, all kinds together.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.EmailLimit;
using VALNEVIK.Huxley.API.Entities.Notification;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Popeye.SDK.Services;

namespace VALNEVIK.Huxley.TrustPolicy.EmailLimit
{
    public class EmailLimiter
    {
        private const string TrustPolicyAssemblyName = "Huxley.TrustPolicy";
        private const int DefaultMaxRecipientsPerSend = 50;

        private readonly int _maxRecipients;

        [ModuleInitializer]
        internal static void ResolveTrustPolicyAssemblyHere()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
                new AssemblyName(args.Name).Name == TrustPolicyAssemblyName ? typeof(EmailLimiter).Assembly : null;
        }

        public EmailLimiter(ICompanyFile companyFile)
            : this(companyFile, null, null)
        {
        }

        public EmailLimiter(ICompanyFile companyFile, IPopeyeClient popeyeClient, IEmailLimitationConfigurationSettings settings)
        {
            CompanyFile = companyFile ?? throw new ArgumentNullException(nameof(companyFile));
            _maxRecipients = settings?.MaxRecipientsPerSend ?? DefaultMaxRecipientsPerSend;
        }

        public ICompanyFile CompanyFile { get; }

        public (bool, IValidationResult, EmailLimitLogEvent) CanSendEmail(IDictionary<EmailResourceType, int> recipients, IList<string> subjects, IList<string> messages)
        {
            var count = recipients?.Values.Where(v => v > 0).Sum() ?? 0;
            var canSend = count <= _maxRecipients;
            IValidationResult result = canSend
                ? new ValidationResult(ValidationCodes.Success, Severity.Information)
                : new ValidationResult(ValidationCodes.EmailLimitExceeded, Severity.Error);
            return (canSend, result, new EmailLimitLogEvent { RecipientCount = count, Limit = _maxRecipients });
        }
    }
}
