using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.ValueObjects
{
    public interface ISAPIDecimalRegister : IDecimalRegister
    {
    }
}
