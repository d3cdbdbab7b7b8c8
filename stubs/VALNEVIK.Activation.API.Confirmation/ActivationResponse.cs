// Stand-in for the activation client library: the activation server's answer (0 = activated, with a loken).
namespace VALNEVIK.Activation.API.Confirmation
{
    public class ActivationResponse
    {
        public int ResponseCode { get; set; }
        public string ResponseId { get; set; }
        public string Loken { get; set; }

        public override string ToString()
        {
            return string.Format("ResponseCode={0}, ResponseId={1}", ResponseCode, ResponseId);
        }
    }
}
