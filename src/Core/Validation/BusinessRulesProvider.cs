/*
 * Finds services that carry business rules in an assembly and reads their rules through
 * reflection. It also lines these rules up with a policy list. GetServiceTypes loads the assembly
 * and picks types marked with HasBusinessRules. GetAllRulesFromService creates each one and reads
 * the Rules of every validation manager. GetAllRules merges the results by type name.
 * UpdateRulesWithPolicy and FilterCollectionForActiveRules then set each rule's active flag and
 * parameters from a policy and keep only the active rules.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.BusinessLayer.Validation;

namespace VALNEVIK.Huxley.Services.Core.Validation
{
    public class BusinessRulesProvider
    {
        /// <summary>
        /// Matches first by type name, then by rule name. Single throws InvalidOperationException
        /// if two collections share the type name or two rules share the name.
        /// </summary>
        private static BusinessRule GetBRFromPolicyList(TypedRuleCollectionList allRulesFromPolicy, string typeName, string ruleName)
        {
            if (allRulesFromPolicy.Collections.Exists(rl => rl.TypeName == typeName))
            {
                TypedRuleCollection rulesCollection = allRulesFromPolicy.Collections.Single(rl => rl.TypeName == typeName);
                if (rulesCollection.Rules.Exists(br => br.Name == ruleName))
                    return rulesCollection.Rules.Single(br => br.Name == ruleName);
            }
            return null;
        }

        /// <summary>
        /// The policy is the only source of truth. Every rule is first reset to inactive with no
        /// parameters, so a rule missing from the policy ends up switched off.
        /// </summary>
        public static void UpdateRulesWithPolicy(TypedRuleCollectionList rulesFromCollection, TypedRuleCollectionList rulesFromPolicy)
        {
            foreach (var typedRuleCollection in rulesFromCollection.Collections)
                foreach (var br in typedRuleCollection.Rules)
                {
                    BusinessRule policyBR = GetBRFromPolicyList(rulesFromPolicy, typedRuleCollection.TypeName, br.Name);
                    // Params is cleared and filled again from the policy rule's Parameters. No
                    // earlier values are kept.
                    br.Params.Clear();
                    br.IsActive = false;
                    if(policyBR != null)
                    {
                        br.IsActive = policyBR.IsActive;
                        br.Params.AddRange(policyBR.Parameters.AsEnumerable());
                    }
                }
        }

        /// <summary>
        /// Loads the assembly from a file path. If loading or scanning throws, the types collected
        /// so far are returned unsorted, so an assembly that fails to load gives an empty list.
        /// </summary>
        public static List<Type> GetServiceTypes(string assembly)
        {
            var mappings = new List<Type>();
            try
            {
                var types = Assembly.LoadFile(assembly).GetTypes();

                foreach (var serviceType in types)
                {
                    if (HasBusinessRules(serviceType))
                    {
                        mappings.Add(serviceType);
                    }
                }

                // Sorting by simple name decides the service order that GetAllRules uses when
                // merging.
                return mappings.OrderBy(t => t.Name).ToList(); ;
            }
            catch
            {
            }

            return mappings;
        }

        public static TypedRuleCollectionList GetAllRules(string assembly)
        {
            var fullTypedRuleCollection = new TypedRuleCollectionList();
            foreach (var serviceType in GetServiceTypes(assembly))
            {
                foreach (var mapping in GetAllRulesFromService(serviceType))
                {
                    // When several services register managers for the same type name, only the
                    // first collection is kept, from the service that comes first by name. The
                    // others are dropped, not merged.
                    if (!fullTypedRuleCollection.Collections.Exists(m => m.TypeName == mapping.TypeName))
                    {
                        fullTypedRuleCollection.Collections.Add(mapping);
                    }
                }
            }
            return fullTypedRuleCollection;
        }


        private static List<TypedRuleCollection> GetAllRulesFromService(Type serviceType)
        {
            var list = new List<TypedRuleCollection>();
            ICompanyFile companyFile = null;
            // The base type is looked up by its full name inside the service's own assembly. A
            // service from an assembly without it gives an empty list.
            var baseValidatingServiceType = serviceType.Assembly.GetType("VALNEVIK.Huxley.Services.Core.ValidatingService");

            if (baseValidatingServiceType != null && serviceType.IsSubclassOf(baseValidatingServiceType) && !serviceType.IsGenericType)
            {
                // The service is built with a null company file, so only services whose
                // constructors accept null can be read. Generic types are skipped because they
                // cannot be created without type arguments.
                var svcInstance = Activator.CreateInstance(serviceType, companyFile);
                if (svcInstance != null)
                {
                    //arbitrary get the type we are interested in ... the validationMannager key
                    var validationManager = GetPropertyValue(svcInstance, "ValidationManagers", null);
                    if (validationManager != null)
                    {
                        var keys = GetPropertyValue(validationManager, "Keys", null);
                        if (keys != null && keys is IEnumerable)
                        {
                            foreach (var key in keys as IEnumerable)
                            {
                                // Only the simple type name is recorded, so types with the same
                                // name in different namespaces cannot be told apart later.
                                var typeRuleCollection = new TypedRuleCollection
                                {
                                    ServiceName = serviceType.Name,
                                    TypeName = ((Type)key).Name
                                };
                                // "Item" is the dictionary indexer, called with the key to get
                                // that type's validation manager.
                                var item = GetPropertyValue(validationManager, "Item", new object[] { key });
                                if (item != null)
                                {
                                    var rules = GetPropertyValue(item, "Rules", null);
                                    if (rules != null)
                                    {
                                        if (rules is IEnumerable)
                                        {
                                            // Each rule is cast to BusinessRule.
                                            typeRuleCollection.Rules.AddRange((rules as IEnumerable).Cast<BusinessRule>());
                                        }
                                    }
                                }
                                // A collection is added even when no manager or rules were found,
                                // so every key appears, possibly with an empty rule list.
                                list.Add(typeRuleCollection);
                            }
                        }
                    }
                }
            }
            return list;
        }

        private static object GetPropertyValue(object obj, string propertyName, object[] arg)
        {
            var propInfo = obj.GetType().GetProperty(propertyName);
            if (propInfo != null)
            {
                // arg is the indexer argument list; it is null for ordinary properties.
                return propInfo.GetValue(obj, arg);
            }
            return null;
        }

        /// <summary>
        /// Collections with an empty type name or no rules at all are dropped. A collection whose
        /// rules are all inactive is kept with an empty list. Example: "Invoice" with rules A
        /// (active) and B (inactive) gives "Invoice" with only A. ServiceName is not copied.
        /// </summary>
        public static TypedRuleCollectionList FilterCollectionForActiveRules(TypedRuleCollectionList list)
        {
            var listTemplate = new TypedRuleCollectionList();
            // The inactive filter is deferred and applied when AddRange enumerates it below.
            foreach (var mapping in
                from ml in list.Collections
                where (!String.IsNullOrEmpty(ml.TypeName) && ml.Rules.Count > 0)
                select new { ml.TypeName, RuleList = ml.Rules.Where(r => r.IsActive) })
            {
                var typedRuleCollection = new TypedRuleCollection
                                              {
                                                  TypeName = mapping.TypeName,
                                              };
                typedRuleCollection.Rules.AddRange(mapping.RuleList.AsEnumerable());

                listTemplate.Collections.Add(typedRuleCollection);
            }

            return listTemplate;
        }
        /// <summary>
        /// Same lookup rules as GetBRFromPolicyList, but public and with the rule name first. It
        /// returns null when either name is not found.
        /// </summary>
        public static BusinessRule FindRule(TypedRuleCollectionList list, string ruleName, string typeName)
        {
            if (list.Collections.Exists(ml => ml.TypeName == typeName))
            {
                TypedRuleCollection rulesCollection = list.Collections.Single(ml => ml.TypeName == typeName);
                if (rulesCollection.Rules.Exists(r => r.Name == ruleName))
                    return rulesCollection.Rules.Single(r => r.Name == ruleName);
            }
            return null;
        }

        /// <summary>
        /// Checks inherited attributes too, so subclasses of an attributed base such as
        /// ValidatingService count.
        /// </summary>
        private static bool HasBusinessRules(Type type)
        {
            if (type.GetCustomAttributes(typeof(HasBusinessRules), true).Length == 0)
            {
                return false;
            }

            return true;
        }
    }
}
