/*
 * Maps string keys to concrete types by scanning an assembly once, at construction. Each
 * non-abstract type assignable to the given base type that carries TRegisterAttribute is stored
 * under that attribute's BuildType. Derived factories read the map through the protected
 * BuildTypes property to choose which type to build for a key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using VALNEVIK.Huxley.API;

namespace VALNEVIK.Huxley.Services.Tax.Factories
{
    public class RegisterFactoryAttribute : Attribute
    {
        public RegisterFactoryAttribute(string buildType)
        {
            BuildType = buildType;
        }

        public string BuildType { get; private set; }
    }

    public class BaseFactory<TRegisterAttribute> where TRegisterAttribute : RegisterFactoryAttribute
    {
        /// <summary>
        /// This map is filled only during construction. It uses the default case-sensitive string
        /// comparer, so keys that differ only in case are separate entries.
        /// </summary>
        private readonly Dictionary<string, Type> _buildTypes = new Dictionary<string, Type>();

        /// <summary>
        /// Constructor
        /// </summary>
        public BaseFactory(Type buildType)
        {
            ConstructDictionary(buildType);
        }

        /// <summary>
        /// Builds the dictionary of build types
        /// </summary>
        /// <param name="calculatorType">The type to create</param>
        private void ConstructDictionary(Type calculatorType)
        {
            // GetType() returns the runtime type, so the scanned assembly is the one that defines
            // the derived factory.
            Assembly currentAssembly = Assembly.GetAssembly(GetType());
            foreach (var type in currentAssembly.GetTypes())
            {
                if (calculatorType.IsAssignableFrom(type) && !(type.IsAbstract))
                {
                    // Because inherit is false, the attribute must be declared on the type itself.
                    // If a type has several of these attributes, only the first is used.
                    TRegisterAttribute[] registerAttribute = (TRegisterAttribute[])type.GetCustomAttributes(typeof(TRegisterAttribute), false);
                    if (registerAttribute.Any())
                    {
                        string buildType = registerAttribute[0].BuildType;
                        try
                        {
                            AddBuilder(buildType, type);
                        }
                        catch (HuxleyServiceException)
                        { }
                    }
                }
            }
        }

        /// <summary>
        /// Add factory Builder with respect to it's attribute and type
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="buildType">Type of the Factory which need to be add inside dictionary.</param>
        private void AddBuilder(string typeName, Type buildType)
        {
            // The indexer overwrites an existing entry, so when two types register the same key,
            // the one met later in GetTypes order wins.
            BuildTypes[typeName] = buildType;
        }

        /// <summary>
        /// Returns the registered building types based on builder name
        /// </summary>
        /// <value>
        /// The build types.
        /// </value>
        protected Dictionary<string, Type> BuildTypes { get { return _buildTypes; } }
    }
}
