using System;
using System.Linq.Expressions;

namespace VALNEVIK.Huxley.Utilities.Reflection
{
    /// <summary>
    /// Names the member that an expression reads: GetName&lt;IX, int&gt;(x =&gt; x.Id) is "Id"; a path gives its last
    /// member.
    /// </summary>
    public static class ObjectDescriber
    {
        public static string GetName<T, TProperty>(Expression<Func<T, TProperty>> expression)
        {
            return GetName((LambdaExpression)expression);
        }

        private static string GetName(LambdaExpression expression)
        {
            var body = expression.Body;
            while (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }
            if (body is MemberExpression member)
            {
                return member.Member.Name;
            }
            if (body is MethodCallExpression call)
            {
                return call.Method.Name;
            }
            throw new ArgumentException("The expression reads no member: " + expression);
        }
    }
}
