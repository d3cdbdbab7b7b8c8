using VALNEVIK.Huxley.Services.Core.Managers;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    using System.Collections.Generic;

    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Services.Validation;
    using Services.API.Validation;
    using VALNEVIK.Huxley.API.Entities;

    /// <summary>
    /// The CalendarEvent aggregate validator.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPICalendarEvent))]
    public class CalendarEventAggregateValidator : API.ISAPIAggregateValidator
    {
        private readonly ICompanyFile _companyFile;

        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarEventAggregateValidator"/> class.
        /// </summary>
        /// <param name="companyFile">
        /// The current <see cref="ICompanyFile"/>.
        /// </param>
        public CalendarEventAggregateValidator( ICompanyFile companyFile )
        {
            _companyFile = companyFile;
        }

        /// <summary>
        /// Validates a <see cref="ISAPICalendarEvent"/> aggregate root.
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
            // This throws if the root is not an ICalendarEvent. The attribute registers this
            // validator for ISAPICalendarEvent roots.
            var calendarEvent = (ICalendarEvent)aggregateRoot;
            var validationService =
                (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>( _companyFile );

            // Same delegation as the calendar day validator, so both calendar aggregates follow
            // the same validation path through the service.
            return validationService.ValidateAggregate( calendarEvent, false, _companyFile, dataSession );
        }
    }
}
