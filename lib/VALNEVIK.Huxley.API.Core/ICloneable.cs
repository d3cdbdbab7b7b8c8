namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// An object that makes a copy of itself.
    /// </summary>
    public interface ICloneable<T>
    {
        T Clone();
    }
}
