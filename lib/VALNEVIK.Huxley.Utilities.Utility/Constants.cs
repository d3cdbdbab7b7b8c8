namespace VALNEVIK.Huxley.Utilities.Utility
{
    /// <summary>
    /// Shared constants of the utilities (none is read by the services yet).
    /// </summary>
    public static class Constants
    {
    }
}
