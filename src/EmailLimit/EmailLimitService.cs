/*
 * Decides whether a batch of emails may be sent by calling a limiter class that is loaded by
 * reflection from the Huxley.TrustPolicy assembly. Each constructor builds the limiter with
 * matching arguments and caches its CanSendEmail method. Each check times the reflective call,
 * then logs the limiter's log event with the outcome and the elapsed milliseconds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.EmailLimit;
using VALNEVIK.Huxley.API.Entities.Notification;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using VALNEVIK.Popeye.SDK.Services;

namespace VALNEVIK.Huxley.Services.EmailLimit
{
    [RegisterProfiledType(typeof(IEmailLimitService), ProductCode.WildCard)]
    [EndpointContract(typeof(IEmailLimitService))]
    public class EmailLimitService : Service, IEmailLimitService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly object _emailLimiter;
        private readonly MethodInfo _canSendEmail;

        public EmailLimitService(ICompanyFile companyFile)
            : base(companyFile)
        {
            Type typeOfEmailLimiter = GetTypeOfEmailLimiter();

            // Activator picks the limiter constructor that takes the company file alone. If the
            // assembly lacks the type, GetType returns null and this call throws.
            _emailLimiter = Activator.CreateInstance(typeOfEmailLimiter, CompanyFile);

            // GetMethod returns null when no public CanSendEmail exists. That case is only
            // reported when CanSendEmail is first called.
            _canSendEmail = _emailLimiter.GetType().GetMethod("CanSendEmail");
        }

        public EmailLimitService(ICompanyFile companyFile, IPopeyeClient popeyeClient,
            IEmailLimitationConfigurationSettings emailLimitationConfigurationSettings) : base(companyFile)
        {
            Type typeOfEmailLimiter = GetTypeOfEmailLimiter();

            _emailLimiter = Activator.CreateInstance(typeOfEmailLimiter, CompanyFile, popeyeClient,
                emailLimitationConfigurationSettings);
            _canSendEmail = _emailLimiter.GetType().GetMethod("CanSendEmail");
        }

        public (bool CanSend, IValidationResult ValidationResults) CanSendEmail(
            IDictionary<EmailResourceType, int> dicOfRecipients, IList<string> subjects,
            IList<string> messages)
        {
            // The timing covers the null check and the reflective call, but not the logging.
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            if (_canSendEmail == null)
                throw new MissingMethodException();

            // The limiter must return a three-value tuple of exactly these types, or the unboxing
            // cast throws. Exceptions raised inside the limiter arrive wrapped in
            // TargetInvocationException.
            var (canSend, validateResult, log) =
                (ValueTuple<bool, IValidationResult, EmailLimitLogEvent>) _canSendEmail.Invoke(_emailLimiter,
                    new object[] {dicOfRecipients, subjects, messages});

            stopWatch.Stop();
            log.CanSend = canSend;
            log.ElapsedTime = stopWatch.Elapsed.TotalMilliseconds;

            Logger.Information($"Function: EmailLimiter, Log: {log}");

            return (canSend, validateResult);
        }

        private static Type GetTypeOfEmailLimiter()
        {
            var huxleyTruptPolicyAssembly = Assembly.Load("Huxley.TrustPolicy");
            return huxleyTruptPolicyAssembly.GetType("VALNEVIK.Huxley.TrustPolicy.EmailLimit.EmailLimiter");
        }
    }
}
