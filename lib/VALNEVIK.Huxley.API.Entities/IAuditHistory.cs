/*
 * Gives an audit history record nothing beyond IAggregateRoot except its Id.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IAuditHistory : IAggregateRoot
    {
        int Id { get; }
    }
}
