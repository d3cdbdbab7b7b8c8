/*
 * A user property holding a float Value on top of its user and name.
 */
using System;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class UserPropertyFloat : UserProperty, IUserPropertyFloat
    {
        public float Value { get; set; }
    }
}
