using System;
using System.Linq;

namespace VALNEVIK.Huxley.Utilities
{
    /// <summary>Splits a street address into the address lines of a form.</summary>
    public static class AddressLinesUtility
    {
        /// <summary>
        /// The first line of the street, and the rest of its lines joined by spaces ("" when there is none).
        /// </summary>
        public static AddressLinesBlock GetAddressLinesBlock(string street)
        {
            var lines = (street ?? string.Empty)
                .Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None)
                .Select(l => l.Trim())
                .Where(l => l.Length > 0)
                .ToList();
            return new AddressLinesBlock
            {
                Line1 = lines.Count > 0 ? lines[0] : string.Empty,
                Line2 = lines.Count > 1 ? string.Join(" ", lines.Skip(1)) : string.Empty
            };
        }
    }
}
