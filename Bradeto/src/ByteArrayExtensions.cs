/*
 * Formats byte arrays as text hex dumps and copies arrays into new arrays of a different size.
 * HexDump splits the input into rows of a fixed width and passes each row to AppendHex. AppendHex
 * writes the row's hex values, pads a short row so the text column still lines up, then writes the
 * printable characters.
 */
using System;
using System.Text;

namespace Bradeto
{
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// Writes one dump row. It emits hex for positions aStart to aEnd-1, then three spaces for
        /// each missing byte up to aMax, then the character column. For example, a final 16-wide
        /// row holding 5 bytes gets 11 padding cells.
        /// </summary>
        private static void AppendHex(StringBuilder aBuilder, byte[] aBlock, int aStart, int aEnd, int aMax)
        {
            int lCounter;
            for (lCounter = aStart; lCounter < aEnd; lCounter++)
            {
                aBuilder.AppendFormat("{0:X2} ", aBlock[lCounter]);
            }
            for (lCounter = aEnd; lCounter < aMax; lCounter++)
            {
                aBuilder.Append("   ");
            }
            for (lCounter = aStart; lCounter < aEnd; lCounter++)
            {
                byte b = aBlock[lCounter];
                // Only bytes 33 to 126 print as themselves; a space (32), control bytes and bytes
                // from 127 upward show as a dot.
                if (b > 32 && b < 127)
                {
                    aBuilder.Append((char)b);
                }
                else
                {
                    aBuilder.Append('.');
                }
            }
            aBuilder.Append("\r\n");
        }

        public static string HexDump(this byte[] s, int aLineLength)
        {
            int lCounter = 0;
            int lLength = s.Length;
            StringBuilder b = new StringBuilder();
            while (lCounter < lLength)
            {
                int lEndCounter = lCounter + aLineLength;
                if (lEndCounter > lLength)
                {
                    lEndCounter = lLength;
                }
                // The padding limit is the full row end rather than lEndCounter, so only the last,
                // clamped row gets padded. An empty array produces no rows and returns an empty
                // string.
                AppendHex(b, s, lCounter, lEndCounter, lCounter + aLineLength);
                lCounter = lEndCounter;
            }
            return b.ToString();
        }

        public static string HexDump(this byte[] s)
        {
            return s.HexDump(16);
        }

        public static byte[] Resize(this byte[] s, int aNewSize)
        {
            int lOldSize = s.Length;
            byte[] lResult = new byte[aNewSize];
            // Only the overlapping part is copied, so growing the array pads it with zeros and
            // shrinking it truncates; the result is always a new array.
            System.Array.Copy(s, lResult, Math.Min(lOldSize, aNewSize));
            return lResult;
        }
    }
}
