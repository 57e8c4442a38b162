/*
 * A RichTextBox for on-canvas text that keeps a second, never-shown RichTextBox as a cache of its
 * document. Reads and style changes go to the live document while the control is loaded and to the
 * cache while it is not. The XAML kept in _SectionXaml links the two: Unloaded refreshes it, and
 * Loaded reloads it into the live document together with the cached line spacing. The control also
 * limits paste to text content. It supplies edits addressed by line and character, plus methods
 * that size the control to its formatted text.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using MovieMaker.Controls;
using MovieMaker.PropertyEditModule.Primitives.Extensions;

namespace MovieMaker.PropertyEditModule.Components.FontPropertyEdit
{
    /// <summary>
    /// 文字框
    /// </summary>
    public class TextRichTextBox : CaretRichTextBox
    {
        /// <summary>
        /// 緩存行高 1.0是100%高度
        /// </summary>
        private double _LineSpace = 1.0d;

        /// <summary>
        /// 行高
        /// </summary>
        public double LineSpace
        {
            // Setting this only stores the value; SetLineHeight applies it on Loaded and in
            // SetPropertyValue.
            get { return _LineSpace; }
            set { _LineSpace = value; }
        }

        /// <summary>
        /// 带有行距及字体颜色的xaml文本
        /// </summary>
        private string _SectionXaml;

        /// <summary>
        /// 文本内容
        /// </summary>
        public string Text
        {
            get
            {
                FlowDocument flowDocument;
                // While the control is not loaded the cache holds the current content, so the text
                // is read from there.
                if (base.IsLoaded)
                    flowDocument = base.Document;
                else
                    flowDocument = _CacheRichTextBox.Document;

                string text = new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd).Text;
                // A text range over a whole document ends with a paragraph break, and one trailing
                // NewLine is removed: "Hi" followed by a NewLine becomes "Hi". Only one is
                // removed, so text that really ends in an empty line keeps its last break.
                if (text.EndsWith(Environment.NewLine))
                {
                    text = text.Remove(text.Length - Environment.NewLine.Length, Environment.NewLine.Length);
                }

                return text;
            }
        }

        /// <summary>
        /// 获取或设置富文本的XAML源码
        /// </summary>
        public string XamlContent
        {
            get
            {
                if (base.IsLoaded)
                    return base.Document.GetXaml();
                return _CacheRichTextBox.Document.GetXaml();
            }
            set
            {
                // The XAML is stored so that the next Loaded loads it into the live document,
                // whichever document receives it now.
                _SectionXaml = value;
                if (base.IsLoaded)
                    base.Document.LoadXaml(value);
                else
                    _CacheRichTextBox.Document.LoadXaml(value);
            }
        }

        /// <summary>
        /// One static handler is shared by all instances. Each instance gets its own binding, added
        /// in the constructor, and the target passed to OnPaste identifies the box that is pasting.
        /// </summary>
        private static readonly ExecutedRoutedEventHandler ExecutedRoutedEventHandler = new ExecutedRoutedEventHandler(OnPaste);
        private CommandBinding CommandBinding = new CommandBinding(ApplicationCommands.Paste, ExecutedRoutedEventHandler);

        public TextRichTextBox()
        {
            // The cache box uses the same white foreground as the control itself.
            _CacheRichTextBox = new System.Windows.Controls.RichTextBox()
            {
                Foreground = Brushes.White
            };

            this.AcceptsTab = true;
            this.BorderThickness = new Thickness(0);
            this.Background = new SolidColorBrush(Colors.Transparent);
            this.Foreground = new SolidColorBrush(Colors.White);
            this.RenderTransformOrigin = new System.Windows.Point(0, 0);
            // With MaxHeight stacking each line takes the height of its tallest content, and zero
            // page padding leaves no extra space around the text.
            this.Document.LineStackingStrategy = LineStackingStrategy.MaxHeight;
            this.Document.PagePadding = new Thickness(0);

            this.Loaded += TextRichTextBox_Loaded;
            this.Unloaded += TextRichTextBox_Unloaded;

            // Sends this instance's Paste command through OnPaste.
            this.CommandBindings.Add(CommandBinding);
        }

        private void TextRichTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // The saved XAML is reloaded on every Loaded event; Unloaded keeps it up to date, so
            // an edit made while loaded is still there when the control is loaded again.
            Document.LoadXaml(_SectionXaml);
            //重新计算一下行高
            SetLineHeight(LineSpace);
        }

        private void TextRichTextBox_Unloaded(object sender, RoutedEventArgs e)
        {
            // The live text is kept for the next Loaded, and for the reads made while unloaded.
            _SectionXaml = Document.GetXaml();
            // The cache gets the same XAML, so Text, XamlContent and style changes made while
            // unloaded start from the last live content.
            _CacheRichTextBox.Document.LoadXaml(_SectionXaml);
        }

        /// <summary>
        /// 如果文字中开头有换行符的时候，他会出现两行空白，所以这个时候需要清空掉所有的文本。
        /// </summary>
        /// <returns>是否成功移除</returns>
        public bool ClearText()
        {
            bool status = false;
            // Returns false, removing nothing, when the document has no blocks or its first block
            // is not a Paragraph, e.g. a list. It always works on the live document, whether or
            // not the control is loaded.
            if (this.Document.Blocks.FirstBlock is Paragraph paraStart)
            {
                this.Selection.Select(paraStart.ContentStart, this.Document.ContentEnd);
                EditingCommands.Backspace.Execute(null, this);
                status = true;
            }

            return status;
        }

        /// <summary>
        /// 设计行高
        /// </summary>
        /// <param name="lineHeight"></param>
        private void SetLineHeight(double lineHeight)
        {
            // Applied to the live document only; changes made while unloaded are covered because
            // the Loaded handler applies the spacing again.
            this.Document.SetFormattedTextLineHeight(lineHeight);
        }

        public void SetFontFamilyAndFontSize(string fontFamily, double fontSize)
        {
            // Applied to both boxes so the font defaults match whether or not the control is
            // loaded.
            this.FontFamily = new System.Windows.Media.FontFamily(fontFamily);
            this.FontSize = fontSize;
            _CacheRichTextBox.FontFamily = new System.Windows.Media.FontFamily(fontFamily);
            _CacheRichTextBox.FontSize = fontSize;
        }

        /// <summary>
        /// 设置选中或者全部文字的某个属性值
        /// </summary>
        /// <param name="fontProperty"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SetPropertyValue(FontProperty fontProperty, object value)
        {
            // Each styling property is applied to the selection first; when the selection is
            // empty, meaning just a caret, it is applied to the whole document instead. While
            // unloaded, both are the cache box's, which the reads and the Loaded handler use.
            var selection = this.IsLoaded ? this.Selection : _CacheRichTextBox.Selection;
            var document = this.IsLoaded ? this.Document : _CacheRichTextBox.Document;
            var textRange = new TextRange(document.ContentStart, document.ContentEnd);
            bool sizeStatus = true;
            switch (fontProperty)
            {
                case FontProperty.FontFamily:
                    selection.ApplyPropertyValue(FlowDocument.FontFamilyProperty, value);

                    if (selection.IsEmpty)
                    {
                        textRange.ApplyPropertyValue(FlowDocument.FontFamilyProperty, value);
                    }

                    // Family and size change the text's metrics, so the cached spacing is applied
                    // again afterwards.
                    SetLineHeight(this.LineSpace);
                    break;
                case FontProperty.FontSize:
                    selection.ApplyPropertyValue(FlowDocument.FontSizeProperty, value);

                    if (selection.IsEmpty)
                    {
                        textRange.ApplyPropertyValue(FlowDocument.FontSizeProperty, value);

                        // For a whole-document change the size is also set on each Paragraph, so
                        // an empty paragraph gets it too. This only happens when the value's text
                        // is a whole number, e.g. 24 but not 24.5.
                        if (int.TryParse(value.ToString(), out int fontsize))
                        {
                            foreach (Block block in document.Blocks)
                            {
                                if (block is Paragraph)
                                    TextElement.SetFontSize(block, fontsize);
                            }
                        }
                    }

                    SetLineHeight(this.LineSpace);
                    break;
                case FontProperty.FontLineSpacing:
                    // Unboxing needs a boxed double; any other type throws InvalidCastException,
                    // which FontCanvasItem catches and logs.
                    this.LineSpace = (double)value;
                    SetLineHeight(this.LineSpace);
                    break;
                case FontProperty.FontIsBold:
                    selection.ApplyPropertyValue(FlowDocument.FontWeightProperty, value);

                    if (selection.IsEmpty)
                    {
                        textRange.ApplyPropertyValue(FlowDocument.FontWeightProperty, value);
                    }
                    break;
                case FontProperty.FontIsItalic:
                    selection.ApplyPropertyValue(FlowDocument.FontStyleProperty, value);

                    if (selection.IsEmpty)
                    {
                        textRange.ApplyPropertyValue(FlowDocument.FontStyleProperty, value);
                    }

                    break;
                case FontProperty.FontAlignment:
                    // Alignment always applies to the whole document, whatever the selection, and
                    // does not resize the item.
                    textRange.ApplyPropertyValue(FlowDocument.TextAlignmentProperty, value);

                    sizeStatus = false;
                    break;
                case FontProperty.Foreground:
                    selection.ApplyPropertyValue(FlowDocument.ForegroundProperty, value);

                    if (selection.IsEmpty)
                    {
                        textRange.ApplyPropertyValue(FlowDocument.ForegroundProperty, value);
                    }

                    sizeStatus = false;
                    break;
                case FontProperty.Background:
                    selection.ApplyPropertyValue(FlowDocument.BackgroundProperty, value);

                    if (selection.IsEmpty)
                    {
                        textRange.ApplyPropertyValue(FlowDocument.BackgroundProperty, value);
                    }

                    sizeStatus = false;
                    break;
                default:
                    break;
            }
            // While unloaded the change exists only in the cache, so its XAML is saved for Loaded
            // to reload; when loaded, the Unloaded handler saves it later.
            if (!this.IsLoaded)
                _SectionXaml = document.GetXaml();
            // True for family, size, spacing, bold, italic and any unlisted property; false only
            // for alignment and the two colours.
            return sizeStatus;
        }

        /// <summary>
        /// 获取选中或者全部文字某个属性值
        /// </summary>
        /// <param name="fontProperty"></param>
        /// <returns></returns>
        public object GetPropertyValue(FontProperty fontProperty)
        {
            object res = null;
            // Reads from the selection only, even for alignment, which SetPropertyValue applies to
            // the whole document. For a selection with mixed values, WPF's TextRange returns
            // DependencyProperty.UnsetValue.
            var selection = this.IsLoaded ? this.Selection : _CacheRichTextBox.Selection;
            switch (fontProperty)
            {
                case FontProperty.FontFamily:
                    res = selection.GetPropertyValue(FlowDocument.FontFamilyProperty);
                    break;
                case FontProperty.FontSize:
                    res = selection.GetPropertyValue(FlowDocument.FontSizeProperty);
                    break;
                case FontProperty.FontLineSpacing:
                    res = this.LineSpace;
                    break;
                case FontProperty.FontIsBold:
                    res = selection.GetPropertyValue(FlowDocument.FontWeightProperty);
                    break;
                case FontProperty.FontIsItalic:
                    res = selection.GetPropertyValue(FlowDocument.FontStyleProperty);
                    break;
                case FontProperty.FontAlignment:
                    res = selection.GetPropertyValue(FlowDocument.TextAlignmentProperty);
                    break;
                case FontProperty.Foreground:
                    res = selection.GetPropertyValue(FlowDocument.ForegroundProperty);
                    break;
                case FontProperty.Background:
                    res = selection.GetPropertyValue(FlowDocument.BackgroundProperty);
                    break;
                default:
                    break;
            }
            return res;
        }

        /// <summary>
        /// 设置选择文字
        /// </summary>
        /// <param name="startLineIndex">开始字符经过的行数</param>
        /// <param name="charAtStartLine">开始字符在行中的位置</param>
        /// <param name="endLineIndex">结束字符经过的行数</param>
        /// <param name="charAtEndLine">结束字符在行中的位置</param>
        public void SetSelection(int startLineIndex, int charAtStartLine, int endLineIndex, int charAtEndLine)
        {
            // Line and character positions become pointers in the live document, whether or not
            // the control is loaded.
            var startPointer = Document.GetTextPointerAtCharOffset(startLineIndex, charAtStartLine);
            var endPointer = Document.GetTextPointerAtCharOffset(endLineIndex, charAtEndLine);
            this.Selection.Select(startPointer, endPointer);
        }

        /// <summary>
        /// 添加文字
        /// </summary>
        /// <param name="startLineIndex">开始字符经过的行数</param>
        /// <param name="caretPointAtLine">开始字符在行中的位置</param>
        /// <param name="value">添加的内容</param>
        public bool AddText(int startLineIndex, int caretPointAtLine, string value)
        {
            // Delegates to the document extension; its bool result decides whether FontCanvasItem
            // resizes the item.
            return Document.AddText(startLineIndex, caretPointAtLine, value);
        }

        /// <summary>
        /// 移除文字
        /// </summary>
        /// <param name="startLineIndex">开始字符经过的行数</param>
        /// <param name="charAtStartLine">开始字符在行中的位置</param>
        /// <param name="endLineIndex">结束字符经过的行数</param>
        /// <param name="charAtEndLine">结束字符在行中的位置</param>
        public void RemovedText(int startLineIndex, int charAtStartLine, int endLineIndex, int charAtEndLine)
        {
            // Backspace on a non-empty selection deletes just that range; if start and end are the
            // same position, it deletes the character before the caret instead.
            SetSelection(startLineIndex, charAtStartLine, endLineIndex, charAtEndLine);
            EditingCommands.Backspace.Execute(null, this);
        }

        /// <summary>
        /// 过滤非文字型的粘贴内容
        /// </summary>
        /// <param name="target"></param>
        /// <param name="args"></param>
        private static void OnPaste(object target, ExecutedRoutedEventArgs args)
        {
            if (target is System.Windows.Controls.RichTextBox txtBox)
            {
                IDataObject iData = null;
                try
                {
                    // The clipboard can be held by another process; the ExternalException this
                    // raises is treated as an empty clipboard, and nothing is pasted.
                    iData = Clipboard.GetDataObject();
                }
                catch (ExternalException)
                {
                    iData = null;
                }

                // Only data with a string form is pasted; an image on its own, for example, is
                // dropped without notice.
                if (iData != null && iData.GetData(typeof(string)) != null)
                {
                    txtBox.Paste();
                }
            }
        }

        /// <summary>
        /// 更新宽度
        /// </summary>
        public void UpdateWidth()
        {
            // The width is the formatted text width plus a fixed 25, so a measured width of 120
            // gives 145; the page padding is set back to zero here as well.
            this.Width = this.Document.GetFormattedTextWidth() + 25d;
            this.Document.PagePadding = new Thickness(0);
        }

        /// <summary>
        /// 更新高度
        /// </summary>
        public void UpdateHeight()
        {
            var contentHeight = this.Document.GetFormattedTextHeight();

            // The measured height is clamped to the control's MinHeight and MaxHeight; with WPF's
            // defaults of 0 and Infinity it is used unchanged.
            this.Height = Math.Min(MaxHeight, Math.Max(MinHeight, contentHeight));
        }

        /// <summary>
        /// 缓存的文本框数据
        /// </summary>
        private System.Windows.Controls.RichTextBox _CacheRichTextBox;
    }
}
