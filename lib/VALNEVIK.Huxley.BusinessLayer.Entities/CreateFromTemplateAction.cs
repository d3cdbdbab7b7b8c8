using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that creates a transaction from a template, or prompts the user to; the kinds derive from it.
    /// </summary>
    public class CreateFromTemplateAction : Action, ISAPICreateFromTemplateAction
    {
        public int TemplateId { get; set; }

        public bool NotifyUser { get; set; }

        public int NotifyUserId { get; set; }

        public bool UseCustomNumber { get; set; }

        public string CustomNumber { get; set; }

        /// <summary>
        /// The kind of transaction that the action makes.
        /// </summary>
        [NotMapped]
        public virtual ActionTemplateType ActionType => 0;

        ISAPICreateFromTemplateAction ICloneable<ISAPICreateFromTemplateAction>.Clone()
        {
            return CloneAs<ISAPICreateFromTemplateAction>();
        }
    }
}
