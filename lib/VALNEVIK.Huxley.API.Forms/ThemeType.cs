namespace VALNEVIK.Huxley.API.Forms
{
    /// <summary>
    /// The themes of the forms' templates that come with the product (their templates cannot be changed).
    /// </summary>
    public static class ThemeType
    {
        public const string Abstract = "Abstract";

        public const string Baroque = "Baroque";

        public const string Impressionist = "Impressionist";

        public const string Pasto = "Pasto";

        public const string Renaissance = "Renaissance";
    }
}
