namespace VALNEVIK.Huxley.VersionIndependent
{
    /// <summary>
    /// The exception codes that every version of the services shares.
    /// </summary>
    public static class ExceptionCodes
    {
        public const VALNEVIK.Huxley.API.ExceptionCodes CriticalServiceCreatingFailed = VALNEVIK.Huxley.API.ExceptionCodes.CriticalServiceCreatingFailed;
    }
}
