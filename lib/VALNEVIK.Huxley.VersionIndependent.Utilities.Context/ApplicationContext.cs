namespace VALNEVIK.Huxley.VersionIndependent.Utilities.Context
{
    /// <summary>
    /// How the host runs the services; a host that runs them as a network service says so.
    /// </summary>
    public static class ApplicationContext
    {
        public static bool IsWindowsService { get; set; }
    }
}
