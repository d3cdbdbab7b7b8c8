using System;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.ValueObjects
{
    /// <summary>
    /// A payroll category reference as a value: two references are equal when they point to the same payroll
    /// category of the same kind, so a list removes a reference by value.
    /// </summary>
    public abstract class PayrollCategoryRefVO<TEnum> : IPayrollCategoryRef<TEnum>
        where TEnum : struct
    {
        public int PayrollCategoryId { get; set; }

        public TEnum PayrollCategoryTypeEnum { get; set; }

        public int PayrollCategoryTypeEnumAsInt => Convert.ToInt32(PayrollCategoryTypeEnum);

        public override bool Equals(object obj)
        {
            var other = obj as PayrollCategoryRefVO<TEnum>;
            return other != null && other.GetType() == GetType() && other.PayrollCategoryId == PayrollCategoryId
                && other.PayrollCategoryTypeEnum.Equals(PayrollCategoryTypeEnum);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(PayrollCategoryId, PayrollCategoryTypeEnum);
        }
    }
}
