// Stands in for the online service's dynamic-type library, which makes an instance of an interface at run
// time. Here the instance is of the assembly's own class that implements the interface.
using System;
using System.Linq;

namespace VALNEVIK.ARLive.Dynamic
{
    public static class ARLiveDynamicType<T> where T : class
    {
        public static T NewInstance()
        {
            var type = typeof(T).Assembly.GetTypes()
                .First(t => t.IsClass && !t.IsAbstract && typeof(T).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null);
            return (T)Activator.CreateInstance(type);
        }
    }
}
