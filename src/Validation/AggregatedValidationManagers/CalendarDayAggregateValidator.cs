namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    using System.Collections.Generic;

    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Services.Validation;
    using VALNEVIK.Huxley.Services.Core.Managers;
    using VALNEVIK.Huxley.API.Entities;
    using Services.API.Validation;
    using Services.API.Entities;

    /// <summary>
    /// The CalendarDay aggregate validator.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPICalendarDay))]
    public class CalendarDayAggregateValidator : API.ISAPIAggregateValidator
    {
        private readonly ICompanyFile _companyFile;

        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarDayAggregateValidator"/> class.
        /// </summary>
        /// <param name="companyFile">
        /// The current <see cref="ICompanyFile"/>.
        /// </param>
        public CalendarDayAggregateValidator( ICompanyFile companyFile )
        {
            _companyFile = companyFile;
        }

        /// <summary>
        /// Validates a <see cref="ISAPICalendarDay"/> aggregate root.
        /// </summary>
        /// <param name="aggregateRoot">
        /// The <see cref="IAggregateRoot"/> to validate.
        /// </param>
        /// <param name="dataSession">
        /// Encapsulates all the current changes to the company file since it was loaded or since an override
        /// operation such as undo, redo, or delete.
        /// </param>
        /// <returns>
        /// A collection of <see cref="IValidationResult"/>, or an empty collection if there were no validation errors.
        /// </returns>
        public IEnumerable<IValidationResult> ValidateAggregate( IAggregateRoot aggregateRoot, IDataSession dataSession )
        {
            // The cast throws InvalidCastException if the root is not a calendar day. Registration
            // by ISAPICalendarDay is expected to prevent that.
            var calendarDay = (ICalendarDay)aggregateRoot;
            var validationService =
                (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>( _companyFile );

            // Delegates the whole aggregate to the service with false as the second argument, and
            // returns whatever it returns, possibly an empty collection.
            return validationService.ValidateAggregate( calendarDay, false, _companyFile, dataSession );
        }
    }
}
