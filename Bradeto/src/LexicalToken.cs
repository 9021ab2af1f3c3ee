/*
 * Defines integer token codes for end of file, identifiers and literal kinds.
 */
namespace Bradeto
{
    public static class LexicalToken
    {
        public const int Eof = 65536;
        public const int Identifier = 65537;
        /// <summary>
        /// Each code is one more than the one before it, so Integer is 65538 and String is 65541.
        /// </summary>
        public const int Integer = (Identifier + 1);
        public const int Float = (Integer + 1);
        public const int Character = (Float + 1);
        public const int String = (Character + 1);
    };
}
