/*
 * A user property holding a DateTime Value on top of its user and name.
 */
using System;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class UserPropertyDateTime : UserProperty, IUserPropertyDateTime
    {
        public DateTime Value { get; set; }
    }
}
