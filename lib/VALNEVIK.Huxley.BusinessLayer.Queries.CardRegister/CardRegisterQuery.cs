using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.CardRegister
{
    /// <summary>The card registers that meet every criterion added.</summary>
    public class CardRegisterQuery : Query<ISAPICardRegister>
    {
    }
}
