using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.OrderQuotes
{
    public interface ISAPISaleQuote : IAggregateRoot
    {
    }
}
