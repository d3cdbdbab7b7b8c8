// Stand-in for the core services SDK (the maker's online user-invitation service), which cannot be had.
namespace VALNEVIK.CoreServices.SDK.Exceptions
{
    /// <summary>
    /// The errors that the core services report.
    /// </summary>
    public enum CoreServicesApiErrorCode
    {
        Unknown = 0,
        ConditionalRequestFailedError,
        InvalidEmailFormatInvitationFieldError,
        InvalidInvitationBillingTypeFieldError,
        InvalidInvitingCompanyFieldError,
        InvalidSubscriptionInvoiceEntryFieldError,
        InvitationBillingTypeFieldRequiredError,
        InvitationCompanyFieldRequiredError,
        InvitationInvoiceNumberFieldRequiredError,
        MaxLengthInvitationFieldError,
        RequestDailyLimitReachedError,
        RequiredInvitationFieldError,
        SubscriptionAlreadyExistsError
    }
}
