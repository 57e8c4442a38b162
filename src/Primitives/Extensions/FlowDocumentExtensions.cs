using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace MovieMaker.PropertyEditModule.Primitives.Extensions
{
    /// <summary>
    /// Caption helpers on the text box's document. A line of the caption is one paragraph, and an
    /// offset in it counts its characters.
    /// </summary>
    static class FlowDocumentExtensions
    {
        /// <summary>
        /// The whole text with its formatting, as a XAML Section.
        /// </summary>
        public static string GetXaml(this FlowDocument doc)
        {
            var range = new TextRange(doc.ContentStart, doc.ContentEnd);
            using (var stream = new MemoryStream())
            {
                range.Save(stream, DataFormats.Xaml);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// Replaces the text with a XAML Section; null or empty leaves the document as it is.
        /// </summary>
        public static void LoadXaml(this FlowDocument doc, string xaml)
        {
            if (string.IsNullOrEmpty(xaml))
            {
                return;
            }
            var range = new TextRange(doc.ContentStart, doc.ContentEnd);
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xaml)))
            {
                range.Load(stream, DataFormats.Xaml);
            }
        }

        /// <summary>
        /// Sets each paragraph's line height to lineHeight times its largest font size, so 1.5 gives
        /// 36 for 24-point text; NaN makes the line height automatic.
        /// </summary>
        public static void SetFormattedTextLineHeight(this FlowDocument doc, double lineHeight)
        {
            doc.LineHeight = lineHeight * doc.FontSize;
            foreach (var block in doc.Blocks)
            {
                var fontSize = block is Paragraph paragraph ? Runs(paragraph.Inlines).Select(r => r.FontSize).DefaultIfEmpty(block.FontSize).Max() : block.FontSize;
                block.LineHeight = lineHeight * fontSize;
            }
        }

        /// <summary>
        /// The width of the widest paragraph, on one line.
        /// </summary>
        public static double GetFormattedTextWidth(this FlowDocument doc)
        {
            var width = doc.Blocks.OfType<Paragraph>()
                .Select(p => Runs(p.Inlines).Any(r => r.Text.Length > 0) ? Format(p).WidthIncludingTrailingWhitespace : 0)
                .DefaultIfEmpty(0).Max();
            return width + doc.PagePadding.Left + doc.PagePadding.Right;
        }

        /// <summary>
        /// The height of all paragraphs, each one line high; a set line height that is taller than
        /// the text is used instead.
        /// </summary>
        public static double GetFormattedTextHeight(this FlowDocument doc)
        {
            double height = doc.PagePadding.Top + doc.PagePadding.Bottom;
            foreach (var paragraph in doc.Blocks.OfType<Paragraph>())
            {
                var textHeight = Format(paragraph).Height;
                height += double.IsNaN(paragraph.LineHeight) ? textHeight : System.Math.Max(paragraph.LineHeight, textHeight);
                height += ValueOrZero(paragraph.Margin.Top) + ValueOrZero(paragraph.Margin.Bottom);
            }
            return height;
        }

        /// <summary>
        /// The position charOffset characters into paragraph lineIndex; past its end, the end of
        /// that paragraph, and past the last paragraph, the end of the document.
        /// </summary>
        public static TextPointer GetTextPointerAtCharOffset(this FlowDocument doc, int lineIndex, int charOffset)
        {
            if (!(doc.Blocks.ElementAtOrDefault(lineIndex) is Paragraph paragraph))
            {
                return doc.ContentEnd;
            }
            int remaining = charOffset;
            var pointer = paragraph.ContentStart;
            while (pointer != null && pointer.CompareTo(paragraph.ContentEnd) < 0)
            {
                if (pointer.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
                {
                    int length = pointer.GetTextRunLength(LogicalDirection.Forward);
                    if (remaining <= length)
                    {
                        return pointer.GetPositionAtOffset(remaining);
                    }
                    remaining -= length;
                    pointer = pointer.GetPositionAtOffset(length);
                }
                else
                {
                    pointer = pointer.GetNextContextPosition(LogicalDirection.Forward);
                }
            }
            return paragraph.ContentEnd;
        }

        /// <summary>
        /// Inserts value at the offset of paragraph lineIndex; each line break in it starts a new
        /// paragraph. True when something was inserted.
        /// </summary>
        public static bool AddText(this FlowDocument doc, int lineIndex, int caretOffset, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            if (doc.Blocks.Count == 0)
            {
                doc.Blocks.Add(new Paragraph());
            }
            if (!(doc.Blocks.ElementAtOrDefault(lineIndex) is Paragraph))
            {
                return false;
            }
            var pointer = doc.GetTextPointerAtCharOffset(lineIndex, caretOffset);
            var lines = value.Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                {
                    pointer = pointer.InsertParagraphBreak();
                }
                // Forward gravity keeps the pointer after the text that it inserts.
                pointer = pointer.GetPositionAtOffset(0, LogicalDirection.Forward);
                pointer.InsertTextInRun(lines[i]);
            }
            return true;
        }

        private static IEnumerable<Run> Runs(InlineCollection inlines)
        {
            return inlines.SelectMany(i => i is Span span ? Runs(span.Inlines) : i is Run run ? new[] { run } : Enumerable.Empty<Run>());
        }

        private static FormattedText Format(Paragraph paragraph)
        {
            var runs = Runs(paragraph.Inlines).ToList();
            var text = string.Concat(runs.Select(r => r.Text));
            var formatted = new FormattedText(text.Length == 0 ? " " : text, CultureInfo.CurrentUICulture, paragraph.FlowDirection,
                new Typeface(paragraph.FontFamily, paragraph.FontStyle, paragraph.FontWeight, paragraph.FontStretch), paragraph.FontSize, Brushes.Black, 1.0);
            int start = 0;
            foreach (var run in runs.Where(r => r.Text.Length > 0))
            {
                formatted.SetFontFamily(run.FontFamily, start, run.Text.Length);
                formatted.SetFontSize(run.FontSize, start, run.Text.Length);
                formatted.SetFontWeight(run.FontWeight, start, run.Text.Length);
                formatted.SetFontStyle(run.FontStyle, start, run.Text.Length);
                start += run.Text.Length;
            }
            return formatted;
        }

        private static double ValueOrZero(double value)
        {
            return double.IsNaN(value) ? 0 : value;
        }
    }
}
