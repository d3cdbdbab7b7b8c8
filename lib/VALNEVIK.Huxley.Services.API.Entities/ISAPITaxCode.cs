using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of a tax code.
    /// </summary>
    public interface ISAPITaxCode : ITaxCode, ICloneable<ISAPITaxCode>
    {
        string Code { get; set; }

        bool IsWithholding { get; }

        decimal GetRateByDateTime(DateTime date);
    }
}
