using System;
using System.Reflection;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;
using VALNEVIK.Huxley.Utilities;
using CommonExceptionCodes = VALNEVIK.Huxley.VersionIndependent.ExceptionCodes;

namespace VALNEVIK.Huxley.Services.Validation;

/// <summary>
///     This class is a type factory for ISAPIAggregateValidator.
/// </summary>
internal class AggregateValidatorFactory
{
    private readonly AggregateValidatorDictionary _aggregateValidatorDictionary;

    #region Public Constructors

    ///<summary>
    /// This constructor will create an AggregateValidatorFactory with the provided AggregateValidator Dictionary.
    ///</summary>
    public AggregateValidatorFactory(AggregateValidatorDictionary dictionary)
    {
        _aggregateValidatorDictionary = dictionary;
    }

    #endregion

    #region Public Method

    /// <summary>
    ///     1) Goes through the interfaces implemented by the passed in aggregate
    ///     2) Finds the first associated type in the AggregateValidatorDictionary
    ///     3) Creates a new instance of that AggregateValidator class
    /// </summary>
    /// <returns>
    ///  it creates an instance of ISAPIAggregateValidator, or null when none is registered.
    /// </returns>
    public ISAPIAggregateValidator GetAggregateValidator(IAggregateRoot aggregate, ICompanyFile companyFile)
    {
        // Interface order comes from reflection, so when several implemented interfaces are
        // registered the chosen validator depends on that order.
        foreach (Type aggregateInterface in aggregate.GetType().GetInterfaces())
        {
            Type vmToCreate = _aggregateValidatorDictionary.GetValueElseDefault(aggregateInterface);

            if (vmToCreate != null)
            {
                return CreateInstance(vmToCreate, companyFile);
            }
        }

        // Callers must handle null.
        return null;
    }

    private static ISAPIAggregateValidator CreateInstance(Type aggregateValidatorToCreate, ICompanyFile companyFile)
    {
        // A new validator instance is built on every call, passed the company file as its only
        // argument.
        return (ISAPIAggregateValidator)AggregateValidatorDictionary.GetValidationManagerConstructor(
                aggregateValidatorToCreate)
            .Invoke(new object[] { companyFile });
    }
}

#endregion
