/*
 * Rewrites each LINQ query just before EF Core compiles it. A stateless visitor walks the
 * expression tree. It replaces every read of an int property named Id that is declared on
 * EntityBase, or on an interface in a VALNEVIK.Huxley namespace, with EF.Property<int>(entity,
 * "RecordID"). Id reads on captured variables, constants or static members are left as values, so
 * they still reach SQL as parameters.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using VALNEVIK.Huxley.BusinessLayer.Entities;

namespace VALNEVIK.Huxley.DataAccessLayer
{
    /// <summary>
    /// Lets queries name an entity by its API id: Id (EntityBase's, or an entity interface's) is the record id,
    /// which is the column a query reads, so a query's Id becomes RecordID before EF Core translates it.
    /// </summary>
    public class RecordIdQueryInterceptor : IQueryExpressionInterceptor
    {
        /// <summary>
        /// Closed once over int, since only int Id properties are rewritten; each rewritten call
        /// passes the entity boxed to object.
        /// </summary>
        private static readonly MethodInfo PropertyMethod = typeof(EF).GetMethod(nameof(EF.Property)).MakeGenericMethod(typeof(int));

        public Expression QueryCompilationStarting(Expression queryExpression, QueryExpressionEventData eventData)
        {
            return new IdVisitor().Visit(queryExpression);
        }

        private sealed class IdVisitor : ExpressionVisitor
        {
            protected override Expression VisitMember(MemberExpression node)
            {
                var member = node.Member as PropertyInfo;
                // Example: in Where(e => e.Id == 5) the chain under e.Id ends at the lambda
                // parameter, so it becomes EF.Property<int>(e, "RecordID"); in Where(e =>
                // e.RecordID == x.Id) with x captured, x.Id is kept.
                if (member != null && member.Name == "Id" && member.PropertyType == typeof(int) && node.Expression != null
                    && IsEntityMember(member) && !IsClosure(node.Expression))
                {
                    return Expression.Call(PropertyMethod, Expression.Convert(Visit(node.Expression), typeof(object)), Expression.Constant(nameof(EntityBase.RecordID)));
                }
                return base.VisitMember(node);
            }

            private static bool IsEntityMember(PropertyInfo member)
            {
                var declaring = member.DeclaringType;
                return declaring == typeof(EntityBase)
                    || (declaring != null && declaring.IsInterface && declaring.Namespace != null && declaring.Namespace.StartsWith("VALNEVIK.Huxley"));
            }

            private static bool IsClosure(Expression expression)
            {
                while (expression is MemberExpression member)
                {
                    expression = member.Expression;
                }
                // A member chain ending at a constant (a compiler closure) or at null (a static
                // member) is known before the query runs.
                return expression == null || expression is ConstantExpression;
            }
        }
    }
}
