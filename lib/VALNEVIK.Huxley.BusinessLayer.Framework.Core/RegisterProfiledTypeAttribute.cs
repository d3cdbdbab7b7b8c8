using System;
using VALNEVIK.Huxley.API.Configuration;

namespace VALNEVIK.Huxley.BusinessLayer.Framework.Core
{
    /// <summary>
    /// Registers a class as the implementation of an interface for a product and region; the Application finds
    /// these and hands out the class that best fits a company file's profile.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RegisterProfiledTypeAttribute : Attribute
    {
        public RegisterProfiledTypeAttribute(Type registeredType, ProductCode productCode = default, ComplianceRegion complianceRegion = default)
        {
            RegisteredType = registeredType;
            ProductCode = productCode;
            ComplianceRegion = complianceRegion;
        }

        /// <summary>
        /// The same registration for classes that name the product and region "product" and "compliance".
        /// </summary>
        public RegisterProfiledTypeAttribute(Type registeredType, ComplianceRegion compliance, ProductCode product)
            : this(registeredType, product, compliance)
        {
        }

        public Type RegisteredType { get; }

        public ProductCode ProductCode { get; }

        public ComplianceRegion ComplianceRegion { get; }
    }
}
