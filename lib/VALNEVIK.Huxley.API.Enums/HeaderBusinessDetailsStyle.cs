namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// How a form's header shows the business details.
    /// </summary>
    public enum HeaderBusinessDetailsStyle
    {
        Standard = 0,
        Compact = 1
    }
}
