/*
 * A user property holding a string Value on top of its user and name.
 */
using System;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class UserPropertyString : UserProperty, IUserPropertyString
    {
        public string Value { get; set; }
    }
}
