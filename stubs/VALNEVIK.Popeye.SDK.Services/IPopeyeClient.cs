// Stand-in for the notification service's (Popeye) SDK client interface.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VALNEVIK.Popeye.SDK.Services
{
    public interface IPopeyeClient
    {
        Task DispatchInvoicesEvent(string companyFileId, IEnumerable<string> invoiceIds, string eventType);
    }
}
