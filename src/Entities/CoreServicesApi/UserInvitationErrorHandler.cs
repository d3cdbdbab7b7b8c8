/*
 * Checks run in a fixed order and the first match decides the outcome. Network failures come
 * first, then whether every error detail is non-critical, then specific error codes one by one.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Net;
using VALNEVIK.CoreServices.SDK.Exceptions;
using VALNEVIK.Huxley.API;

namespace VALNEVIK.Huxley.Services.Entities.CoreServicesApi
{
    /// <summary>
    /// It will check the exception responded from core services api, and throw huxley exception or return whether the invitation errors are non-critical.
    /// </summary>
    internal class UserInvitationErrorHandler
    {
        public static bool HandleException(CoreServicesApiException ex)
        {
            // GetBaseException walks to the innermost exception, so a WebException nested at any
            // depth counts as the API being unreachable.
            var innerEx = ex.GetBaseException();
            if (innerEx is WebException || innerEx is SocketException || innerEx is TimeoutException)
            {
                throw new HuxleyCoreServicesApiException(ExceptionCodes.CoreServicesApiUnreachableError, ex);
            }

            // Without error details nothing can be classified, so the method returns false rather
            // than throwing.
            if (ex.ErrorDetails == null)
            {
                return false;
            }

            // An empty detail list also passes this All check and returns true. For example, a
            // single InvalidInvitingCompanyFieldError returns true. Adding
            // MaxLengthInvitationFieldError makes one detail critical and leads to the validation
            // exception below.
            if (ex.ErrorDetails.All(e => !IsCriticalInvitationError(e.ErrorCode)))
            {
                return true;
            }

            if (ex.ErrorDetails.Any(e => IsInviteeEmailValidationError(e.ErrorCode)))
            {
                throw new HuxleyCoreServicesApiException(ExceptionCodes.CoreServicesApiInvitationValidationError, ex);
            }

            if (ex.ErrorDetails.Any(e => e.ErrorCode == CoreServicesApiErrorCode.RequestDailyLimitReachedError))
            {
                throw new HuxleyCoreServicesApiException(ExceptionCodes.CoreServicesApiRequestDailyLimitReachedError, ex);
            }

            if (ex.ErrorDetails.Any(e => e.ErrorCode == CoreServicesApiErrorCode.ConditionalRequestFailedError))
            {
                throw new HuxleyCoreServicesApiException(ExceptionCodes.CoreServicesApiConditionalRequestFailedError, ex);
            }

            if (ex.ErrorDetails.Any(e => e.ErrorCode == CoreServicesApiErrorCode.SubscriptionAlreadyExistsError))
            {
                throw new HuxleyCoreServicesApiException(ExceptionCodes.CoreServicesApiSubscriptionAlreadyExistsError, ex);
            }

            // Critical codes that none of the checks above match fall through to false.
            return false;
        }

        private static bool IsCriticalInvitationError(CoreServicesApiErrorCode errorCode)
        {
            // Only these six field errors are non-critical; every other enum value reaches the
            // default and counts as critical.
            switch (errorCode)
            {
                case CoreServicesApiErrorCode.InvitationCompanyFieldRequiredError:
                case CoreServicesApiErrorCode.InvalidInvitingCompanyFieldError:
                case CoreServicesApiErrorCode.InvitationBillingTypeFieldRequiredError:
                case CoreServicesApiErrorCode.InvalidInvitationBillingTypeFieldError:
                case CoreServicesApiErrorCode.InvitationInvoiceNumberFieldRequiredError:
                case CoreServicesApiErrorCode.InvalidSubscriptionInvoiceEntryFieldError:
                    return false;
                default:
                    return true;
            }
        }

        private static bool IsInviteeEmailValidationError(CoreServicesApiErrorCode errorCode)
        {
            return errorCode == CoreServicesApiErrorCode.RequiredInvitationFieldError ||
                   errorCode == CoreServicesApiErrorCode.MaxLengthInvitationFieldError ||
                   errorCode == CoreServicesApiErrorCode.InvalidEmailFormatInvitationFieldError;
        }
    }
}
