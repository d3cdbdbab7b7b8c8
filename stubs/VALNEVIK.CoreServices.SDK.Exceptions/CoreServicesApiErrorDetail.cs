// Stand-in for the core services SDK (the maker's online user-invitation service), which cannot be had.
namespace VALNEVIK.CoreServices.SDK.Exceptions
{
    /// <summary>
    /// One error that the core services reported.
    /// </summary>
    public class CoreServicesApiErrorDetail
    {
        public CoreServicesApiErrorCode ErrorCode { get; set; }

        public string Message { get; set; }
    }
}
