using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// The parameters of a rule. A rule collection may give them as plain values ({ Parameters = new object[] { 15 } }):
    /// each becomes a parameter named by its position, with the value as invariant text.
    /// </summary>
    public class RuleParameterCollection : IEnumerable<RuleParameter>
    {
        private readonly List<RuleParameter> _parameters = new List<RuleParameter>();

        /// <summary>
        /// The parameters, to change them.
        /// </summary>
        public List<RuleParameter> Items => _parameters;

        public void Add(RuleParameter parameter)
        {
            _parameters.Add(parameter);
        }

        public static implicit operator RuleParameterCollection(object[] values)
        {
            var collection = new RuleParameterCollection();
            for (var i = 0; i < values.Length; i++)
            {
                collection.Add(new RuleParameter(i.ToString(CultureInfo.InvariantCulture), Convert.ToString(values[i], CultureInfo.InvariantCulture)));
            }
            return collection;
        }

        public IEnumerator<RuleParameter> GetEnumerator()
        {
            return _parameters.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
