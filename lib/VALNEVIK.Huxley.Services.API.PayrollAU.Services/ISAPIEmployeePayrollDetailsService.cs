using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Payroll;
using VALNEVIK.Huxley.Utilities.Logging;
using VALNEVIK.Huxley.Utilities.General;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Context;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API.TimeBilling.Services;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Context;
using VALNEVIK.Huxley.DataAccessLayer.Helpers;
using VALNEVIK.Huxley.DataAccessLayer.Core;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Collaboration.Requests;
using VALNEVIK.Huxley.API.Collaboration;
using VALNEVIK.Huxley.API;
using VALNEVIK.Framework.Activation;
using VALNEVIK.Common;
using System.Linq;
using System;
using VALNEVIK.Huxley.API.Core.Validation;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the EmployeePayrollDetails service.
    /// </summary>
    public interface ISAPIEmployeePayrollDetailsService : IIntEmployeePayrollDetailsService, ISAPIBusinessObjectService<IEmployeePayrollDetails>
    {

        bool HasReferencedToEmploymentClassification(IDataSession ds, int employmentClassificationId);

        void RemoveEmploymentClassificationReferenced(IDataSession ds, int employmentClassificationId);

        bool HasReferencedToSuperannuationFund(IDataSession ds, int superannuationFundId);

        void RemoveSuperannuationFundReferenced(IDataSession ds, int superannuationFundId);

        bool HasReferenceToSuperannuationPayrollCategory(IDataSession ds, int superannuationPayrollCategoryId);

        bool HasReferenceToDeductionPayrollCategory(IDataSession ds, int deductionPayrollCategoryId);

        void ChangeDeductionLineToUserDefineLine(IDataSession ds, int deductionPayrollCategoryId);

        void ChangeUserDefinedLineToDeductionLine(IDataSession ds, int deductionPayrollCategoryId);

        void ChangeSuperannuationExpenseToUserDefineLine(IDataSession ds, int payrollCategoryId);

        void ChangeUserDefineToSuperannuationExpenseLine(IDataSession ds, int payrollCategoryId);

        void ChangeSuperannuationDeductionBeforeTaxToUserDefineLine(IDataSession ds, int payrollCategoryId);

        void ChangeUserDefineToSuperannuationDeductionBeforeTaxLine(IDataSession ds, int payrollCategoryId);

        void ChangeSuperannuationDeductionAfterTaxToUserDefineLine(IDataSession ds, int payrollCategoryId);

        void ChangeUserDefineToSuperannuationDeductionAfterTaxLine(IDataSession ds, int payrollCategoryId);

        void DeleteItem(int itemToDelete);

        bool DeleteItem(int itemToDelete, out IEnumerable<IValidationResult> results);

        IEmployeePayrollDetails GetEmployeePayrollDetailsByEmployee(IDataSession dataSession, int employeeId);

        bool HasReferenceToEntitlementPayrollCategory(IDataSession session, int entitlementPayrollCategoryId);

        bool HasReferenceToWagesPayrollCategory(IDataSession session, int wagesPayrollCategoryId);

        void RemoveReferencedEntitlementAccruals(IDataSession ds, int entitlementPayrollCategoryId);

        bool HasReferenceToExpensePayrollCategory(IDataSession session, int expensePayrollCategoryId);

        void RemoveJobReferenced(IDataSession ds, int jobId);

        bool HasReferenceToAccount(IDataSession session, int accountId);

        bool HasReferencedToCategory(IDataSession session, int categoryId);

        void RemoveCategoryReferenced(IDataSession ds, int categoryId);

        void ChangeEntitlementLineToUserDefineLine(IDataSession ds, int entitlementPayrollCategoryId);

        void ChangeUserDefinedLineToEntitlementLine(IDataSession ds, int entitlementPayrollCategoryId);

        IEnumerable<IEmployeePayrollDetails> GetItemsByTaxTable(IDataSession ds, int taxTableId);
    }
}
