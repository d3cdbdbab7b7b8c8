/*
 * Tests how UserInvitationErrorHandler sorts errors from the core services API. An exception
 * wrapping a connection failure is rethrown with the unreachable code. An error whose only detail
 * is the company-field-required code is treated as ignorable, and the handler returns true. Errors
 * carrying the daily-limit and invalid-email codes are rethrown as invitation validation errors.
 */
using System;
using System.Net;
using VALNEVIK.CoreServices.SDK.Exceptions;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Services.Entities.CoreServicesApi;
using Xunit;

namespace Huxley.Services.Tests.Core
{
    public class UserInvitationErrorHandlerTests
    {
        /// <summary>
        /// Builds a refusal with no inner exception and one error detail for each code given.
        /// </summary>
        private static CoreServicesApiException Refused(params CoreServicesApiErrorCode[] codes)
        {
            return new CoreServicesApiException("refused", null)
            {
                ErrorDetails = Array.ConvertAll(codes, c => new CoreServicesApiErrorDetail { ErrorCode = c })
            };
        }

        [Fact]
        public void Errors_AreSortedIntoUnreachableIgnorableAndInvalidInvitations()
        {
            // The inner WebException with ConnectFailure is what marks this error as unreachable.
            var unreachable = new CoreServicesApiException("down", new WebException("no route", WebExceptionStatus.ConnectFailure));

            Assert.Equal(ExceptionCodes.CoreServicesApiUnreachableError,
                Assert.Throws<HuxleyCoreServicesApiException>(() => UserInvitationErrorHandler.HandleException(unreachable)).Code);
            Assert.True(UserInvitationErrorHandler.HandleException(Refused(CoreServicesApiErrorCode.InvitationCompanyFieldRequiredError)));
            Assert.Equal(ExceptionCodes.CoreServicesApiInvitationValidationError,
                Assert.Throws<HuxleyCoreServicesApiException>(() => UserInvitationErrorHandler.HandleException(
                    Refused(CoreServicesApiErrorCode.RequestDailyLimitReachedError, CoreServicesApiErrorCode.InvalidEmailFormatInvitationFieldError))).Code);
        }
    }
}
