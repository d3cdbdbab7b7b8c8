/*
 * One field that can be exported, with its label, name, order and whether it is selected.
 */
using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Services.Helpers.ImportExportService
{
    public interface IExportField : IDomainObject
    {
        ImportExportAttributeName ImportExportAttribute { get; set; }

        string Label { get; set; }

        string Name { get; set; }

        string IsMandatory { get; set; }

        int Order { get; set; }

        bool IsSelected { get; set; }
    }
}
