/*
 * Declares an internal class with only an empty parameterless constructor and no other members; it
 * has no RegisterAggregateValidator attribute and does not implement ISAPIAggregateValidator, so
 * it performs no validation.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    internal class PromptUserToCreateSaleEventFromTemplateActionAggregateValidator
    {
        public PromptUserToCreateSaleEventFromTemplateActionAggregateValidator()
        {
        }
    }
}
