using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// EmploymentClassification
    /// </summary>
    public interface IEmploymentClassification : IAggregateRoot
    {
        int Id { get; }

        string Description { get; set; }
    }
}
