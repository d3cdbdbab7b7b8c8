/*
 * Holds the in-tray service's constructor and its nested result types, all plain property bags
 * with no behaviour. The types carry processed documents with validation results, fetched
 * documents with two error flags, and a document count. The insert result has no members.
 */
#region

using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.API.Services;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Services.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Presentation;

#endregion

namespace VALNEVIK.Huxley.Services.Entities
{
    [RegisterProfiledType(typeof (IInTrayService))]
    [EndpointContract(typeof (IInTrayService))]
    public class InTrayService :
        BusinessObjectService<IDocument, IDocument>,
        IInTrayService
    {
        public InTrayService(ICompanyFile cf) : base(cf)
        {
        }

        #region InTrayService

        /// <summary>
        /// The constructor sets ValidationResults to an empty sequence so readers can enumerate it
        /// without a null check. Documents stays null until assigned.
        /// </summary>
        public class InTrayProcessReturn
        {
            public InTrayProcessReturn()
            {
                ValidationResults = Enumerable.Empty<IValidationResult>();
            }

            public IEnumerable<IValidationResult> ValidationResults { get; set; }

            public IList<IDocument> Documents { get; set; }
        }

        public class InTrayGetReturn
        {
            public IList<IDocument> Documents { get; set; }

            /// <summary>
            /// Two separate flags mark separate failures, so a caller can tell which step went
            /// wrong.
            /// </summary>
            public bool ErrorPreparingLatestDocuments { get; set; }

            public bool ErrorGettingDocumentMetadata { get; set; }
        }

        /// <summary>
        /// Has no members; an instance signals completion only.
        /// </summary>
        public class InTrayInsertReturn
        {
        }

        public class InTrayDocumentsCountReturn
        {
            public int InTrayDocumentsCount { get; set; }
        }

        #endregion
    }
}
