namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// The kind of payroll category a payment summary field adds up.
    /// </summary>
    public enum StandardPaymentSummaryFieldPayrollCategoryType
    {
        WagesEmpExpTypeB = 0,
        WagesGroupExpTypeB,
        DeRepI = 3,
        EntRepI,
        ExpRepI,
        SupRemRepI,
        WHTExpI,
        /// <summary>A wages category (the employee's wages of type B, as the field settings name it).</summary>
        WagesEmpExpTypeB0 = WagesEmpExpTypeB,
        /// <summary>A wages category added to the field as a second kind of the employee's wages.</summary>
        WagesEmpExpTypeB1 = 8,
        /// <summary>An hourly group category.</summary>
        WagesEmpExpTypeB2 = 9,
        /// <summary>The tax category (PAYG withholding), as the payroll set-up names it.</summary>
        PAYGWithholding = WHTExpI,
    }
}
