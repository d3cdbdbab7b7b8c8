/*
 * Adds a nullable category id and typed cloning to the general accounting template, for the
 * service side.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Templates
{
    /// <summary>
    /// The service side of GeneralAccountingEventTemplate.
    /// </summary>
    public interface ISAPIGeneralAccountingEventTemplate : IGeneralAccountingEventTemplate, ICloneable<ISAPIGeneralAccountingEventTemplate>
    {
        int? CategoryId { get; set; }
    }
}
