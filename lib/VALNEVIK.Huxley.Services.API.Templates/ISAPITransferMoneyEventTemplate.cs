using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Templates
{
    /// <summary>
    /// The service side of TransferMoneyEventTemplate.
    /// </summary>
    public interface ISAPITransferMoneyEventTemplate : ITransferMoneyEventTemplate, ICloneable<ISAPITransferMoneyEventTemplate>
    {
    }
}
