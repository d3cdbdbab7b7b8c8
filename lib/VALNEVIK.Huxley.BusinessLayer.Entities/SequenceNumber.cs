/*
 * Stores one sequence's last number as a long value.
 */
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class SequenceNumber : EntityBase, ISAPISequenceNumber
    {
        public long LastNumber { get; set; }
    }
}
