/*
 * Turns payroll category references into one text value and back. Write and WriteOne build
 * "kind:id" items joined by ';', and Read and ReadOne parse such text into TVO value objects, so
 * the two sides must agree on that format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// Keeps payroll category references in one text column: "kind:id" items separated by ';'.
    /// </summary>
    public static class PayrollCategoryRefText
    {
        public static string Write<TEnum>(IEnumerable<IPayrollCategoryRef<TEnum>> refs) where TEnum : struct, Enum
        {
            // Null references are dropped, and an empty sequence gives an empty string; kind 2
            // with id 15 and kind 3 with id 7 give "2:15;3:7".
            return string.Join(";", refs.Where(r => r != null).Select(Item));
        }

        public static string WriteOne<TEnum>(IPayrollCategoryRef<TEnum> item) where TEnum : struct, Enum
        {
            return item == null ? null : Item(item);
        }

        public static void Read<TEnum, TVO, TRef>(string text, ICollection<TRef> into)
            where TEnum : struct, Enum
            where TVO : PayrollCategoryRefVO<TEnum>, TRef, new()
        {
            into.Clear();
            // Null text leaves the cleared collection empty, and empty pieces from ";;" or a
            // trailing ';' are skipped rather than parsed.
            foreach (var part in (text ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                into.Add(ReadOne<TEnum, TVO>(part));
            }
        }

        public static TVO ReadOne<TEnum, TVO>(string text)
            where TEnum : struct, Enum
            where TVO : PayrollCategoryRefVO<TEnum>, new()
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            // Text without a ':' throws IndexOutOfRangeException and a non-number throws
            // FormatException; Enum.ToObject accepts any int, even one that matches no enum
            // member.
            var fields = text.Split(':');
            return new TVO
            {
                PayrollCategoryTypeEnum = (TEnum)Enum.ToObject(typeof(TEnum), int.Parse(fields[0])),
                PayrollCategoryId = int.Parse(fields[1])
            };
        }

        private static string Item<TEnum>(IPayrollCategoryRef<TEnum> r) where TEnum : struct, Enum
        {
            return Convert.ToInt32(r.PayrollCategoryTypeEnum) + ":" + r.PayrollCategoryId;
        }
    }
}
