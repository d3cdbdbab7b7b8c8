/*
 * Maps a key type to a validator type, and on Add rejects any value type without exactly one
 * usable constructor. The same constructor lookup is used later to build validator instances from
 * the stored types, passing the company file as the only argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.Validation.API;

namespace VALNEVIK.Huxley.Services.Validation;

public class AggregateValidatorDictionary : Dictionary<Type, Type>
{
    #region Dictionary Implementation

    public new void Add(Type key, Type value)
    {
        if (!typeof(ISAPIAggregateValidator).IsAssignableFrom(value) && !value.IsAbstract)
        {
            string error = string.Format("Attempt to add invalid type to AggregateValidatorDictionary: {0}", value);
            throw new HuxleyApplicationException(ExceptionCodes.NotSupportedException, error);
        }

        if (GetValidationManagerConstructor(value) == null)
        {
            string error = string.Format(
                "Attempt to add a type which does not have an appropriate constructor: {0}",
                value);
            throw new HuxleyApplicationException(ExceptionCodes.NotSupportedException, error);
        }

        // A key that is already present makes the base Dictionary throw ArgumentException.
        base.Add(key, value);
    }

    public static ConstructorInfo GetValidationManagerConstructor(Type value)
    {
        // GetConstructors returns only public instance constructors, and the parameter type must
        // equal ICompanyFile exactly, so a subtype parameter does not match.
        IEnumerable<ConstructorInfo> candidates = value.GetConstructors()
            .Where(s => s.GetParameters().Count() == 1 && s.GetParameters()[0].ParameterType == typeof(ICompanyFile));

        // Zero matches and several matches both give null, so Add rejects the type in either case.
        return candidates.Count() == 1 ? candidates.First() : null;
    }

    #endregion DictionaryImplementation
}
