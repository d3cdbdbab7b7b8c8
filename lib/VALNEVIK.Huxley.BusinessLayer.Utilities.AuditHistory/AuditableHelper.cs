using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.AuditHistory;
using VALNEVIK.Huxley.BusinessLayer.API.AuditHistory;

namespace VALNEVIK.Huxley.BusinessLayer.Utilities.AuditHistory
{
    /// <summary>
    /// Compares the properties of the interface T of two versions of a value: each property whose text differs
    /// is a change (with no earlier version, each property that has a value). The changes are a creation when
    /// none had an old value.
    /// </summary>
    public class AuditableHelper<T> : IAuditableHelper<T> where T : class
    {
        public List<IAuditHistoryChange> GetAuditableChanges(T preSaved, T saved)
        {
            var changes = new List<IAuditHistoryChange>();
            if (saved == null)
            {
                return changes;
            }
            foreach (var property in typeof(T).GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                var oldValue = preSaved == null ? null : Text(property.GetValue(preSaved));
                var newValue = Text(property.GetValue(saved));
                if (!string.Equals(oldValue, newValue, StringComparison.Ordinal))
                {
                    changes.Add(new AuditHistoryChange { ResourceType = property.Name, OldValue = oldValue, NewValue = newValue });
                }
            }
            return changes;
        }

        public AuditHistoryOperationType GetAuditHistoryOperationType(List<IAuditHistoryChange> changes)
        {
            return changes.All(c => c.OldValue == null) ? AuditHistoryOperationType.Create : AuditHistoryOperationType.Update;
        }

        private static string Text(object value)
        {
            var text = value?.ToString();
            return string.IsNullOrEmpty(text) ? null : text;
        }
    }
}
