using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of CreateTransferMoneyFromTemplateAction.
    /// </summary>
    public interface ISAPICreateTransferMoneyFromTemplateAction : ICreateTransferMoneyFromTemplateAction, ICloneable<ISAPICreateTransferMoneyFromTemplateAction>
    {
    }
}
