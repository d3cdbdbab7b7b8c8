using VALNEVIK.Huxley.API.Configuration;

namespace VALNEVIK.Huxley.Services.Core
{
    /// <summary>
    /// Abstracts the loading of managed resources from within some of our external dependencies.  Hides the interactions with them to allow for DI.  Internal abstraction only.
    /// </summary>
    public interface INewDataManager
    {
        /// <summary>
        /// Returns the loaded resource as an untyped object, so callers must cast it.
        /// </summary>
        object GetObject(string resourceName);
    }

    /// <summary>
    /// A profile can be supplied to override the default product profile.
    /// </summary>
    public delegate INewDataManager NewDataManagerFactoryDelegate(IProductProfile overrideProfile);
}
