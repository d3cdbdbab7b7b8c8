/*
 * Properties of a form layout template, kept as an aggregate root: its name, theme, colours, logo
 * placement and size, header business-details style, default and editable flags, and images.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Forms
{
    /// <summary>
    /// A template that printed and emailed forms are laid out with.
    /// </summary>
    public interface IFormTemplateSettings : IAggregateRoot
    {
        int Id { get; }

        string TemplateName { get; set; }

        string Theme { get; set; }

        string BusinessDetailsOptions { get; set; }

        string FeatureColour { get; set; }

        string HeaderTextColour { get; set; }

        bool LogoPlacementLeft { get; set; }

        int LogoSize { get; set; }

        bool UseAddressEnvelopePosition { get; set; }

        bool IsDefault { get; set; }

        bool IsEditable { get; set; }

        HeaderBusinessDetailsStyle HeaderBusinessDetailsStyle { get; set; }

        /// <summary>
        /// Each image is a raw byte array, and the list can hold several of them.
        /// </summary>
        IList<byte[]> Images { get; set; }
    }
}
