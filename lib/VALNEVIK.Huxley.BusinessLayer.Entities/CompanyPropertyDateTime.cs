/*
 * Adds a non-nullable DateTime Value to a company property.
 */
using System;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CompanyPropertyDateTime : CompanyProperty, ICompanyPropertyDateTime
    {
        public DateTime Value { get; set; }
    }
}
