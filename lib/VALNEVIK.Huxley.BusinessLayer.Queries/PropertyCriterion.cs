using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;

namespace VALNEVIK.Huxley.BusinessLayer.Queries
{
    /// <summary>
    /// Items whose property of the given name holds the value; with lines, also items that have a line whose
    /// property holds it (an account, job or tax code used on a line).
    /// </summary>
    public class PropertyCriterion : IQueryCriterion<object>
    {
        private readonly string _propertyName;
        private readonly object _value;
        private readonly bool _searchLines;

        public PropertyCriterion(string propertyName, object value, bool searchLines = false)
        {
            _propertyName = propertyName;
            _value = value;
            _searchLines = searchLines;
        }

        public bool IsMatch(IDataSession ds, object item)
        {
            if (Holds(item))
            {
                return true;
            }
            if (_searchLines && ValueOf(item, "Lines") is IEnumerable lines)
            {
                return lines.Cast<object>().Any(Holds);
            }
            return false;
        }

        private bool Holds(object item)
        {
            var value = ValueOf(item, _propertyName);
            return value != null && Equals(Convert.ChangeType(value, _value.GetType()), _value);
        }

        private static object ValueOf(object item, string propertyName)
        {
            var property = item?.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
            return property?.GetValue(item);
        }
    }
}
