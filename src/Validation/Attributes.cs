/*
 * Declares two attributes that each hold a registration key fixed at construction and read back
 * through Key. One holds a plain Type for aggregate validators. The other holds a
 * ValidationManagerKey built from a type, plus an optional context string and an optional
 * Operation.
 */
using System;


namespace VALNEVIK.Huxley.Services.Validation
{
    public class RegisterAggregateValidatorAttribute : Attribute
    {
        private Type _aggregateValidatorKey;

        public RegisterAggregateValidatorAttribute(Type t)
        {
            this._aggregateValidatorKey = t;
        }

        public Type Key
        {
            get { return this._aggregateValidatorKey; }
        }
    }

    public class RegisterHuxleyValidationManagerAttribute : Attribute
    {
        private ValidationManagerKey _validationManagerKey;

        /// <summary>
        /// The four constructors cover each combination of context and operation, and each one
        /// passes its arguments to the matching ValidationManagerKey constructor.
        /// </summary>
        public RegisterHuxleyValidationManagerAttribute(Type t)
        {
            this._validationManagerKey = new ValidationManagerKey(t);
        }

        public RegisterHuxleyValidationManagerAttribute(Type t, string context)
        {
            this._validationManagerKey = new ValidationManagerKey(t, context);
        }

        public RegisterHuxleyValidationManagerAttribute(Type t, Operation operation)
        {
            this._validationManagerKey = new ValidationManagerKey(t, operation);
        }

        public RegisterHuxleyValidationManagerAttribute(Type t, string context, Operation operation)
        {
            this._validationManagerKey = new ValidationManagerKey(t, context, operation);
        }

        public ValidationManagerKey Key
        {
            get { return this._validationManagerKey; }
        }
    }
}
