/*
 * Converts between bytes and Base32 text over one 32-character alphabet: Encode and Decode pack
 * bits five per character, while EncodeCharPerByte and DecodeCharToBytes map each value below 32
 * to a single character. Both decoders go through ValueOf, which accepts either letter case.
 */
using System;
using System.Text;

namespace VALNEVIK.Huxley.Utilities.Codecs
{
    /// <summary>
    /// Base32 (RFC 4648 alphabet, no padding).
    /// </summary>
    public static class Base32Encoder
    {
        private const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

        public static string Encode(byte[] data)
        {
            var result = new StringBuilder((data.Length * 8 + 4) / 5);
            int buffer = 0, bits = 0;
            foreach (var b in data)
            {
                buffer = (buffer << 8) | b;
                bits += 8;
                while (bits >= 5)
                {
                    // Emits the top five bits not yet sent; the & 31 mask drops older bits, so
                    // bits shifted out of the int's top play no part.
                    result.Append(Alphabet[(buffer >> (bits - 5)) & 31]);
                    bits -= 5;
                }
            }
            if (bits > 0)
            {
                // Leftover bits are filled with zeros on the right: the single byte 0xFF gives
                // 11111, then 111 plus 00, which is "74".
                result.Append(Alphabet[(buffer << (5 - bits)) & 31]);
            }
            return result.ToString();
        }

        public static byte[] Decode(string text)
        {
            var trimmed = text.TrimEnd('=');
            // Each character carries five bits and a partial last byte is dropped: "74" gives 10
            // bits, so 2*5/8 = 1 byte, 0xFF.
            var result = new byte[trimmed.Length * 5 / 8];
            int buffer = 0, bits = 0, index = 0;
            foreach (var c in trimmed)
            {
                buffer = (buffer << 5) | ValueOf(c);
                bits += 5;
                if (bits >= 8)
                {
                    result[index++] = (byte)(buffer >> (bits - 8));
                    bits -= 8;
                }
            }
            return result;
        }

        /// <summary>
        /// One character for one byte below 32.
        /// </summary>
        public static string EncodeCharPerByte(params byte[] data)
        {
            var result = new StringBuilder(data.Length);
            foreach (var b in data)
            {
                if (b >= 32)
                {
                    throw new ArgumentOutOfRangeException(nameof(data), "Only values below 32 fit one Base32 character.");
                }
                result.Append(Alphabet[b]);
            }
            return result.ToString();
        }

        public static byte[] DecodeCharToBytes(string text)
        {
            var result = new byte[text.Length];
            for (var i = 0; i < text.Length; i++)
            {
                // Unlike Decode, no '=' is trimmed here; every character must be in the alphabet
                // or ValueOf throws.
                result[i] = (byte)ValueOf(text[i]);
            }
            return result;
        }

        private static int ValueOf(char c)
        {
            var value = Alphabet.IndexOf(char.ToUpperInvariant(c));
            if (value < 0)
            {
                throw new FormatException("'" + c + "' is no Base32 character.");
            }
            return value;
        }
    }
}
