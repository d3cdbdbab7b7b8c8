/*
 * A user property holding a bool Value on top of its user and name.
 */
using System;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class UserPropertyBool : UserProperty, IUserPropertyBool
    {
        public bool Value { get; set; }
    }
}
