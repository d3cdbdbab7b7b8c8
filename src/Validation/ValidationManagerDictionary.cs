/*
 * Holds the map from validation keys to validation manager types, checking each type before it is
 * stored so that the factory can later build it by reflection from a single company file argument.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.ValidationFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace VALNEVIK.Huxley.Services.Validation
{
    public class ValidationManagerDictionary : Dictionary<ValidationManagerKey, Type>
    {
        public void Add (ValidationManagerKey key, Type value)
        {
            // Throws when the type neither implements IValidationManager nor is abstract.
            if(!typeof(IValidationManager).IsAssignableFrom(value) && !value.IsAbstract)
            {
                string message = String.Format("Attempt to add invalid type to ValidationManagerDictionary: {0}", value);
                throw new HuxleyApplicationException (ExceptionCodes.InternalException, message);
            }
            // Each entry must have a public constructor taking exactly one ICompanyFile, because
            // that is the constructor the factory invokes.
            if (GetValidationManagerConstructor(value) == null)
            {
                string message = String.Format("Attempt to add a type which does not have an appropriate constructor: {0}", value);
                throw new HuxleyApplicationException (ExceptionCodes.InternalException, message);
            }
            base.Add(key, value);
        }

        public static ConstructorInfo GetValidationManagerConstructor(Type value)
        {
            // The parameter type must equal ICompanyFile exactly, so a constructor with extra
            // optional parameters or a differently typed parameter does not match.
            var validationManagerConstructors = value.GetConstructors().Where(s => s.GetParameters().Count() == 1 &&
                                                                                   s.GetParameters()[0].ParameterType == typeof(ICompanyFile));
            return validationManagerConstructors.Count() == 1 ? validationManagerConstructors.First() : null;
        }
    }
}
