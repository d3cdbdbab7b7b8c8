// Stand-in for the cloud collaboration SDK's service locator: the application hands out the SDK's clients.
using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Collaboration.Interfaces
{
    public static class CollaborationServiceExtensions
    {
        public static T CreateCollabService<T>(this IApplication application) where T : class
        {
            if (typeof(T) == typeof(ICloudFileClientService))
            {
                return (T)(object)new CloudFileClientService();
            }
            throw new InvalidOperationException("No collaboration service " + typeof(T).FullName + ".");
        }
    }
}
