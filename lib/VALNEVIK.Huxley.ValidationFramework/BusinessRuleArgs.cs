using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Validation;

namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// What a rule's test works with: the rule, the company file, the data session and validation context of the
    /// run, the object under test, and the result that a breach fills in.
    /// </summary>
    public class BusinessRuleArgs
    {
        public BusinessRuleArgs(BusinessRule rule, ICompanyFile companyFile, IDataSession dataSession, IValidationContext context)
        {
            Rule = rule;
            CompanyFile = companyFile as ISAPICompanyFile;
            DataSession = dataSession;
            Context = context;
            Result = new ValidationResult
            {
                PropertyName = rule?.PropertyName,
                Severity = rule?.Severity ?? API.Core.Validation.Severity.Error,
                Message = rule?.Message,
                Code = ValidationCodes.Success
            };
        }

        public BusinessRule Rule { get; }

        public ISAPICompanyFile CompanyFile { get; }

        public IDataSession DataSession { get; }

        public IValidationContext Context { get; }

        public ValidationResult Result { get; }

        public object BusinessObject { get; set; }

        public T GetBusinessObject<T>()
        {
            return (T)BusinessObject;
        }

        /// <summary>
        /// Whether a transaction line names the object of the id: a record of a mapped "...Line" entity whose
        /// id column for the entity (ItemId for an IItem) holds it.
        /// </summary>
        public bool ValidationContextTransactionExists<TService, TEntity>(IDataSession dataSession, int id)
        {
            var column = typeof(TEntity).Name.Substring(1) + "Id";
            var context = (DbContext)dataSession;
            return context.Model.GetEntityTypes()
                .Where(e => !e.ClrType.IsAbstract && e.ClrType.Name.EndsWith("Line", StringComparison.Ordinal)
                    && !e.ClrType.Name.EndsWith("Template", StringComparison.Ordinal) && e.FindProperty(column) != null)
                .Any(e => ((IQueryable<object>)typeof(DbContext).GetMethod(nameof(DbContext.Set), Type.EmptyTypes)
                        .MakeGenericMethod(e.ClrType).Invoke(context, null))
                    .Any(r => EF.Property<int?>(r, column) == id));
        }
    }
}
