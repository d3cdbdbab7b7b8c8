/*
 * A user property holding an int Value on top of its user and name.
 */
using System;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class UserPropertyInt : UserProperty, IUserPropertyInt
    {
        public int Value { get; set; }
    }
}
