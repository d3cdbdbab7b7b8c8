/*
 * Reads, validates and changes the licence held in a company file. Some changes return nothing,
 * while ChangeSerialNumber, Activate, ActivateWithLoken, both Confirm overloads and
 * ConfirmWithLoken each return the resulting ICompanyFileLicence. The Make methods come in two
 * pairs, plain and checked in/out, each switching the file between read-only and read-writable.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Security.Licensing;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.CompanyFile
{
    public interface ILicenceService : IService
    {
        ICompanyFileLicence GetCompanyFileLicence();

        IEnumerable<IValidationResult> ValidateLicence();

        /// <summary>
        /// Takes both a licence and the date to check it against, unlike the overload with no
        /// arguments.
        /// </summary>
        IEnumerable<IValidationResult> ValidateLicence(ICompanyFileLicence licence, DateTime checkDate);

        void CreateLicence(string serialNumber, IProductProfile productProfile, string companyName);

        void UpdateLicence(string serialNumber, string companyName);

        void UpdateLicence(string serialNumber);

        void UpdateLicence(ProductCode productCode);

        void DeleteLicence();

        void MakeFileReadOnly();

        void MakeFileReadWritable();

        void MakeFileCheckedInOutReadOnly();

        void MakeFileCheckedInOutReadWritable();

        ICompanyFileLicence ChangeSerialNumber(string serialNumber);

        ICompanyFileLicence Activate(string serialNumber);

        /// <summary>
        /// The loken is passed as a string of XML, next to the serial number.
        /// </summary>
        ICompanyFileLicence ActivateWithLoken(string serialNumber, string lokenAsXml);

        ICompanyFileLicence Confirm();

        ICompanyFileLicence Confirm(ProductCode newProductCode);

        ICompanyFileLicence ConfirmWithLoken(string lokenAsXml);

        string GetFingerPrint();
    }
}
