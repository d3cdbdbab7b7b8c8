/*
 * Holds the choices for sending data to an accountant: the year and reporting month range, the
 * thirteen-period flag, what to include, the file names, the email details, and whether to email
 * or save. The accountant card link may be null.
 */
using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Services.Helpers.SendToAccountant
{
    public interface ISendToAccountantSettings : IDomainObject
    {
        int SelectedFY { get; set; }

        int StartReportingMonth { get; set; }

        int EndReportingMonth { get; set; }

        bool Is13Period { get; set; }

        SendToAccountantOption InformationRequired { get; set; }

        int? LinkAccountantCardId { get; set; }

        string MyeFileName { get; set; }

        string ZipFileName { get; set; }

        string EmailAddress { get; set; }

        string Subject { get; set; }

        string Message { get; set; }

        SendToAccountantAction Action { get; set; }
    }
}
