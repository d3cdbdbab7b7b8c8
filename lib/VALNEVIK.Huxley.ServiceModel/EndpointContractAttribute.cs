using System;

namespace VALNEVIK.Huxley.ServiceModel
{
    /// <summary>
    /// Names the contract under which a service is published to remote clients.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true)]
    public sealed class EndpointContractAttribute : Attribute
    {
        public EndpointContractAttribute(Type contractType)
        {
            Contract = contractType;
        }

        public Type Contract { get; }
    }
}
