namespace VALNEVIK.Huxley.API.ApplicationServices.Container
{
    /// <summary>
    /// A feature toggle by name, for the identifier (company file or user) it applies to.
    /// </summary>
    public interface IFeatureToggleContainer
    {
        string Feature { get; set; }

        string Identifier { get; set; }
    }
}
