using VALNEVIK.Huxley.API;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A record that the data needs is not in the company file.
    /// </summary>
    public class HuxleyDataNotFoundException : HuxleyDataException
    {
        public HuxleyDataNotFoundException(string message)
            : base(ExceptionCodes.IdNotFound, message)
        {
        }
    }
}
