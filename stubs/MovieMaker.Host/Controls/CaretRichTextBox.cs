// Stand-in for the host's caption text box (MovieMaker.Controls.CaretRichTextBox): a RichTextBox
// that can be released.
using System.Windows.Controls;

namespace MovieMaker.Controls
{
    public class CaretRichTextBox : RichTextBox
    {
        /// <summary>Drops the text and the command bindings.</summary>
        public void Dispose()
        {
            Document.Blocks.Clear();
            CommandBindings.Clear();
        }
    }
}
