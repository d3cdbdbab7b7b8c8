using System;
using System.Data.Common;
using System.Linq.Expressions;
using System.Reflection;

namespace VALNEVIK.Huxley.DataAccessLayer.Data.BulkOperations
{
    /// <summary>
    /// A column of T set to a value by a set-based update.
    /// </summary>
    public class ColumnAssignment<T, TValue> : IColumnAssignment<T>
    {
        private readonly PropertyInfo _property;
        private readonly TValue _value;

        public ColumnAssignment(Expression<Func<T, TValue>> column, TValue value, DbConnection connection)
        {
            _property = (PropertyInfo)((MemberExpression)column.Body).Member;
            _value = value;
        }

        public void Apply(T item)
        {
            _property.SetValue(item, _value);
        }
    }
}
