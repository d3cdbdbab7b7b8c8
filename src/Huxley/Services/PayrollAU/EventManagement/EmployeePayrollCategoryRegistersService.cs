/*
 * Exposes reads and creation for employee payroll category registers by passing each call to the
 * typed registers repository behind the inherited periodic value service. The lookups come in
 * pairs. An overload without a session opens its own unit of work and hands it to the overload
 * that takes an IDataSession. That overload queries the repository and copies the rows into a
 * list. Existence checks run in a summary session or in the caller's session, and new items are
 * checked before the repository builds them.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Features.PayrollAU.GlobalSettings;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.Core;
using IEmployeePayrollCategoryRegisters = VALNEVIK.Huxley.API.Entities.PayrollAU.IEmployeePayrollCategoryRegisters;

namespace Huxley.Services.PayrollAU.EventManagement
{
  [RegisterProfiledType(typeof (IEmployeePayrollCategoryRegistersService))]
  [EndpointContract(typeof (IIntEmployeePayrollCategoryRegistersService))]
  public class EmployeePayrollCategoryRegistersService : PeriodicValueService<IEmployeePayrollCategoryRegisters, ISAPIEmployeePayrollCategoryRegisters, EmployeePayrollCategoryRegistersKey>, ISAPIEmployeePayrollCategoryRegistersService
  {
    public EmployeePayrollCategoryRegistersService(ICompanyFile cf)
      : base(cf)
    {
    }

    /// <summary>
    /// Casts the inherited repository on every access, so the base service must hold a registers
    /// repository; any other repository type throws InvalidCastException here.
    /// </summary>
    private IEmployeePayrollCategoryRegistersRepository EmployeePayrollCategoryRegistersRepository =>
      (IEmployeePayrollCategoryRegistersRepository) this.Repository;

    public IEnumerable<IEmployeePayrollCategoryRegisters> GetRegistersByEmployeePayrollDetails(
      IDataSession ds,
      IEnumerable<int> employeePayrollDetailsIds)
    {
      // The session is cast to IUnitOfWork, so callers must pass one that implements it. ToList
      // copies the rows while that session is still open, and each row must implement the
      // registers interface or Cast throws during the copy.
      return (IEnumerable<IEmployeePayrollCategoryRegisters>) this.EmployeePayrollCategoryRegistersRepository.GetRegistersByEmployeePayrollDetails((IUnitOfWork) ds, employeePayrollDetailsIds).Cast<IEmployeePayrollCategoryRegisters>().ToList<IEmployeePayrollCategoryRegisters>();
    }

    public IEnumerable<IEmployeePayrollCategoryRegisters> GetRegistersByEmployeePayrollDetailsAndYear(
      int employeePayrollDetailsId,
      int year)
    {
      // The unit of work lasts only for this call; the inner overload returns a finished list, so
      // disposing it at the end of the using block leaves the result intact.
      using (IUnitOfWork unitOfWork = this.CompanyFile.GetNewUnitOfWork())
        return this.GetRegistersByEmployeePayrollDetailsAndYear((IDataSession) unitOfWork, employeePayrollDetailsId, year);
    }

    public IEnumerable<IEmployeePayrollCategoryRegisters> GetRegistersByEmployeePayrollDetailsAndYear(
      IDataSession ds,
      int employeePayrollDetailsId,
      int year)
    {
      return (IEnumerable<IEmployeePayrollCategoryRegisters>) this.EmployeePayrollCategoryRegistersRepository.GetRegistersByEmployeePayrollDetailsAndYear((IUnitOfWork) ds, employeePayrollDetailsId, year).Cast<IEmployeePayrollCategoryRegisters>().ToList<IEmployeePayrollCategoryRegisters>();
    }

    public IEnumerable<IEmployeePayrollCategoryRegisters> GetRegistersByEmployeePayrollDetailsAndYear(
      IEnumerable<int> employeePayrollDetailsIds,
      int year)
    {
      // One short-lived unit of work covers the whole batch of ids for the given year.
      using (IUnitOfWork unitOfWork = this.CompanyFile.GetNewUnitOfWork())
        return this.GetRegistersByEmployeePayrollDetailsAndYear((IDataSession) unitOfWork, employeePayrollDetailsIds, year);
    }

    public IEnumerable<IEmployeePayrollCategoryRegisters> GetRegistersByEmployeePayrollDetailsAndYear(
      IDataSession ds,
      IEnumerable<int> employeePayrollDetailsIds,
      int year)
    {
      return (IEnumerable<IEmployeePayrollCategoryRegisters>) this.EmployeePayrollCategoryRegistersRepository.GetRegistersByEmployeePayrollDetailsAndYear((IUnitOfWork) ds, employeePayrollDetailsIds, year).Cast<IEmployeePayrollCategoryRegisters>().ToList<IEmployeePayrollCategoryRegisters>();
    }

    public IEmployeePayrollCategoryRegisters GetNewItem(IEmployeePayrollCategoryRegisters registers, int employeePayrollDetailsId)
    {
      // Both checks throw HuxleyApplicationException with InvalidParameter, so the repository only
      // receives a non-null aggregate whose IsNew is true.
      if (registers == null)
        throw new HuxleyApplicationException(ExceptionCodes.InvalidParameter, nameof (registers) + " may not be null");
      if (!registers.IsNew)
        throw new HuxleyApplicationException(ExceptionCodes.InvalidParameter, "Function may only be called with a new " + nameof (registers) + " aggregate");
      // The aggregate is cast to the service-model interface, so an instance that implements only
      // the public interface throws InvalidCastException.
      return this.EmployeePayrollCategoryRegistersRepository.GetNewItem((ISAPIEmployeePayrollCategoryRegisters) registers, employeePayrollDetailsId);
    }

    public bool HasRegisters()
    {
      // Uses a summary data session instead of a new unit of work, and disposes it once the
      // repository answers.
      using (IUnitOfWork summaryDataSession = this.CompanyFile.GetSummaryDataSession())
        return this.EmployeePayrollCategoryRegistersRepository.HasRegisters((IDataSession) summaryDataSession);
    }

    public bool HasReferenceToPayrollCategory(IDataSession session, int payrollCategoryId)
    {
      // Runs in the caller's session as given, so the answer reflects whatever that session can
      // see.
      return this.EmployeePayrollCategoryRegistersRepository.HasReferenceToPayrollCategory(session, payrollCategoryId);
    }
  }
}
