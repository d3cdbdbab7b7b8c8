using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.AccountRegister
{
    /// <summary>
    /// The account registers that meet every criterion added.
    /// </summary>
    public class AccountRegisterQuery : Query<ISAPIAccountRegister>
    {
    }
}
