using System;

namespace MovieMaker.PropertyEditModule.Components.Common
{
    /// <summary>
    /// Line helpers on a caption's plain text, as a TextBox gives them on its own text: a line ends
    /// at "\r\n" or "\n", so in "ab\ncd" offset 4 is on line 1, and line 1 starts at 3.
    /// </summary>
    static class StringExtensions
    {
        /// <summary>
        /// The line of the character at charIndex; an index at the end of the text is on the last
        /// line.
        /// </summary>
        public static int GetLineIndexFromCharacterIndex(this string text, int charIndex)
        {
            if (charIndex < 0 || charIndex > text.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(charIndex));
            }
            int lineIndex = 0;
            for (int i = 0; i < charIndex; i++)
            {
                if (text[i] == '\n')
                {
                    lineIndex++;
                }
            }
            return lineIndex;
        }

        /// <summary>
        /// The offset of the first character of the line.
        /// </summary>
        public static int GetCharacterIndexFromLineIndex(this string text, int lineIndex)
        {
            if (lineIndex < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(lineIndex));
            }
            int charIndex = 0;
            for (int line = 0; line < lineIndex; line++)
            {
                int lineEnd = text.IndexOf('\n', charIndex);
                if (lineEnd < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(lineIndex));
                }
                charIndex = lineEnd + 1;
            }
            return charIndex;
        }
    }
}
