// Stand-in for the online notification queue that audit history notifications are sent to.
namespace VALNEVIK.Huxley.API.ApplicationServices.CloudQueue
{
    public interface IAuditNotificationQueueService
    {
        void Send(string queueName, string message);
    }
}
