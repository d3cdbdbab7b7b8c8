using System;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Configuration;

namespace VALNEVIK.Huxley.BusinessLayer.Framework.Core
{
    /// <summary>
    /// The business-rule values of a company file, read from its data model: "X_StringMaxLength" of a type
    /// is the MaxLength of property X on the entity class that implements that interface.
    /// </summary>
    public class BRVPolicy : ISAPIBRVPolicy
    {
        private const string StringMaxLengthSuffix = "_StringMaxLength";

        private static readonly Lazy<Type[]> EntityTypes = new Lazy<Type[]>(() => typeof(EntityBase).Assembly.GetTypes()
            .Where(t => typeof(EntityBase).IsAssignableFrom(t) && !t.IsAbstract).ToArray());

        private static readonly ConcurrentDictionary<(string TypeName, string PropertyName), int?> MaxLengths =
            new ConcurrentDictionary<(string TypeName, string PropertyName), int?>();

        public BRVRuleInfo GetRuleInfo(string ruleName, string typeName)
        {
            if (ruleName == null || !ruleName.EndsWith(StringMaxLengthSuffix, StringComparison.Ordinal))
            {
                return null;
            }

            var propertyName = ruleName.Substring(0, ruleName.Length - StringMaxLengthSuffix.Length);
            // Validation managers are made for every validation, so each length is looked up once.
            var maxLength = MaxLengths.GetOrAdd((typeName, propertyName), key => EntityTypes.Value
                .Where(t => t.GetInterfaces().Any(i => i.Name == key.TypeName))
                .Select(t => t.GetProperty(key.PropertyName)?.GetCustomAttribute<MaxLengthAttribute>())
                .FirstOrDefault(a => a != null)?.Length);
            if (maxLength == null)
            {
                return null;
            }

            var info = new BRVRuleInfo { RuleName = ruleName, TypeName = typeName };
            info.Parameters.Add(new BRVRuleParameter { Name = "MaxLength", Value = maxLength.Value });
            return info;
        }
    }
}
