/*
 * Settings of a form template, including its colours, logo and default flags. The header style is
 * stored as a name and read back as an enum, and the template's images are stored as ordered
 * FormTemplateImage rows behind a plain list of byte arrays.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A template that forms are laid out with. The style of its header's business details is kept by name.
    /// </summary>
    public class FormTemplateSettings : EntityBase, ISAPIFormTemplateSettings
    {
        public string TemplateName { get; set; }

        public string Theme { get; set; }

        public string BusinessDetailsOptions { get; set; }

        public string FeatureColour { get; set; }

        public string HeaderTextColour { get; set; }

        public bool LogoPlacementLeft { get; set; }

        public int LogoSize { get; set; }

        public bool UseAddressEnvelopePosition { get; set; }

        public bool IsDefault { get; set; }

        public bool IsEditable { get; set; }

        public string HeaderBusinessStyle { get; set; }

        [NotMapped]
        public HeaderBusinessDetailsStyle HeaderBusinessDetailsStyle
        {
            // Parsed without regard to case, so "standard" gives Standard, and a null name falls
            // back to Standard. A name that is not a member makes Enum.Parse throw.
            get { return (HeaderBusinessDetailsStyle)Enum.Parse(typeof(HeaderBusinessDetailsStyle), HeaderBusinessStyle ?? nameof(HeaderBusinessDetailsStyle.Standard), true); }
            set { HeaderBusinessStyle = value.ToString(); }
        }

        public List<FormTemplateImage> ImageRows { get; set; } = new List<FormTemplateImage>();

        [NotMapped]
        public IList<byte[]> Images
        {
            // Returns a new list sorted by Position, so adding to or removing from it does not
            // change the stored rows.
            get { return ImageRows.OrderBy(i => i.Position).Select(i => i.Data).ToList(); }
            // Replaces all rows with new ones numbered 0, 1, 2 in list order; a null value leaves
            // no images.
            set { ImageRows = (value ?? new List<byte[]>()).Select((data, position) => new FormTemplateImage { Position = position, Data = data }).ToList(); }
        }

        /// <summary>
        /// A shallow copy that shares ImageRows with this template.
        /// </summary>
        public ISAPIFormTemplateSettings Clone()
        {
            return CloneAs<ISAPIFormTemplateSettings>();
        }
    }
}
