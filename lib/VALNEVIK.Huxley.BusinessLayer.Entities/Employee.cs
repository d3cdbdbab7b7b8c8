using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Employee : Card, IEmployee
    {
        public Employee()
        {
            Type = CardType.Employee;
            IsIndividual = true;
        }

        public PayMethod PaymentMethod { get; set; }

        [IncludeWithParent]
        public List<EmployeePayAllocation> PayAllocationItems { get; set; } = new List<EmployeePayAllocation>();

        [NotMapped]
        public IDictionary<int, IEmployeePayAllocation> PayAllocations =>
            new InterfaceDictionary<IEmployeePayAllocation, EmployeePayAllocation>(PayAllocationItems);

        public override EntityBase Duplicate()
        {
            var copy = (Employee)base.Duplicate();
            copy.PayAllocationItems = PayAllocationItems.Select(a => a.Copy()).ToList();
            return copy;
        }
    }
}
