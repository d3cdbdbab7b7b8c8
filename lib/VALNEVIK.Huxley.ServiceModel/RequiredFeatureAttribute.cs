using System;
using VALNEVIK.Huxley.API.Configuration;

namespace VALNEVIK.Huxley.ServiceModel
{
    /// <summary>
    /// Marks a service operation that only a product with the given feature publishes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequiredFeatureAttribute : Attribute
    {
        public RequiredFeatureAttribute(ProductFeature feature)
        {
            Feature = feature;
        }

        public ProductFeature Feature { get; }
    }
}
