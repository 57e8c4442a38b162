/*
 * A canvas item whose content is a TextRichTextBox, adding text editing and the geometry needed to
 * place the text in an HTML page. Text, selection and style calls are passed to the inner box.
 * Calls that can change the text's extent end in AutoSize, which fits the inner box to its text
 * and grows the item by the scaled difference. AutoSize then calls OnSizeCompleted, which turns
 * the item's size into HTML width and height. Moves and resizes keep the HTML fields in step
 * through the converter, and UpdateLayoutLocation maps them back to canvas pixels. Text and
 * selection events are attached only while the box has focus, and a text change detected on focus
 * loss ends in UpdateCompleted.
 */
using MovieMaker.Controls;
using MovieMaker.DependencyInjection;
using MovieMaker.LogFactory;
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models.Model;
using MovieMaker.PropertyEditModule.Primitives.LayoutConverter;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MovieMaker.Models.Model.EnumType;

namespace MovieMaker.PropertyEditModule.Components.FontPropertyEdit
{
    public class FontCanvasItem : CanvasItem
    {
        /// <summary>
        /// 日志记录
        /// </summary>
        ILog _Logger;
        /// <summary>
        /// Snapshot of the text taken when the box gains focus; on focus loss it is compared with
        /// the current text to decide whether the edit is reported.
        /// </summary>
        string textContent = string.Empty;

        /// <summary>
        /// 元素包含的富文本
        /// </summary>
        TextRichTextBox _TextRichTextBox;

        /// <summary>
        /// 文本元素的时候，初始样式
        /// </summary>
        private string initialStyle;
        /// <summary>
        /// 文本元素的时候，初始样式
        /// </summary>
        public string InitialStyle
        {
            get { return initialStyle; }
        }

        #region 自定义元素

        /// <summary>
        /// 输出到Html页面的宽
        /// </summary>
        private double htmlWidth;
        /// <summary>
        /// 输出到Html页面的宽
        /// </summary>
        public double HtmlWidth
        {
            get { return htmlWidth; }
        }
        /// <summary>
        /// 输出到Html页面的高
        /// </summary>
        private double htmlHeight;
        /// <summary>
        /// 输出到Html页面的高
        /// </summary>
        public double HtmlHeight
        {
            get { return htmlHeight; }
        }

        /// <summary>
        /// 输出到Html页面的上百分比
        /// </summary>
        private double htmlTopPercent;
        /// <summary>
        /// 输出到Html页面的上百分比
        /// </summary>
        public double HtmlTopPercent
        {
            get { return htmlTopPercent; }
        }

        /// <summary>
        /// 输出到Html页面的左百分比
        /// </summary>
        private double htmlLeftPercent;
        /// <summary>
        /// 输出到Html页面的左百分比
        /// </summary>
        public double HtmlLeftPercent
        {
            get { return htmlLeftPercent; }
        }

        /// <summary>
        /// 输出到Html页面的id
        /// </summary>
        private string htmlID;
        /// <summary>
        /// 输出到Html页面的id
        /// </summary>
        public string HtmlID
        {
            get { return htmlID; }
        }

        /// <summary>
        /// 从html模板中读取的文本框宽度与实际值的比例
        /// </summary>
        private double srcTextScaleX = 1;
        /// <summary>
        /// 从html模板中读取的文本框高度与实际值的比例
        /// </summary>
        private double srcTextScaleY = 1;

        /// <summary>
        /// Converts between canvas pixels and the HTML-relative size and percent offsets;
        /// OnMoveCompleted, OnSizeCompleted and UpdateLayoutLocation all go through it.
        /// </summary>
        IMetaEditConverter _MetaEditRatioConverter;

        /// <summary>
        /// 设置Html页面的位置
        /// </summary>
        /// <param name="originalWidth"></param>
        /// <param name="originalHeight"></param>
        /// <param name="topPercent"></param>
        /// <param name="leftPercent"></param>
        internal void Setlocation(double originalWidth, double originalHeight, double topPercent, double leftPercent, double rotate)
        {
            // The item's Width and Height are set straight to the HTML size given here; this
            // method makes no conversion to canvas pixels.
            this.htmlWidth = originalWidth;
            this.htmlHeight = originalHeight;
            this.htmlTopPercent = topPercent;
            this.htmlLeftPercent = leftPercent;

            this.Rotate = rotate;
            this.Width = this.HtmlWidth;
            this.Height = this.HtmlHeight;
        }

        /// <summary>
        /// 设置Html的id号
        /// </summary>
        /// <param name="value"></param>
        internal void SetHtmlID(string value)
        {
            htmlID = value;
        }

        /// <summary>
        /// 设置从html模板中读取的文本框宽度与实际值的比例
        /// </summary>
        /// <param name="scaleX"></param>
        /// <param name="scaleY"></param>
        internal void SetTextScale(double scaleX, double scaleY)
        {
            //经过转换的文本框，Content中的文字会比文本框多出宽度与高度
            //所以原始值需要除一下才可以恢复与原始文本框一样大
            this.srcTextScaleX = scaleX;
            this.srcTextScaleY = scaleY;
            // The inner box is sized by dividing the item's size by the scale, e.g. an item 200
            // wide with scaleX 1.25 gives an inner width of 160. A scale of 0 leaves that
            // dimension of the inner box unchanged.
            if (scaleX != 0)
                _TextRichTextBox.Width = this.Width / scaleX;
            if (scaleY != 0)
                _TextRichTextBox.Height = this.Height / scaleY;
        }

        /// <summary>
        /// 获取从html模板中读取的文本框宽度与实际值的比例
        /// </summary>
        /// <returns></returns>
        internal Point GetTextScale()
        {
            // The ratio is HTML size over inner box size, rounded to four places, the inverse of
            // SetTextScale: an HTML width of 200 over an inner width of 160 gives 1.25. Dividing
            // doubles by a zero or unset width gives Infinity or NaN rather than an exception; if
            // a read throws, any component not yet set stays 0.
            Point res = new Point(0, 0);
            //经过转换的文本框，Content中的文字会比文本框多出宽度与高度
            //所以原始值需要除一下才可以恢复与原始文本框一样大
            try
            {
                res.X = Math.Round(this.htmlWidth / _TextRichTextBox.Width, 4, MidpointRounding.AwayFromZero);
                res.Y = Math.Round(this.htmlHeight / _TextRichTextBox.Height, 4, MidpointRounding.AwayFromZero);
            }
            catch (Exception ex)
            {
                _Logger.Log(LogType.FATAL, ex.Message, ex);
            }
            return res;
        }

        /// <summary>
        /// 设置文本元素的时候，初始样式
        /// </summary>
        /// <param name="value"></param>
        internal void SetInitialStyle(string value)
        {
            //此处强制加入代码来实现文本框正确输出
            initialStyle = $"position: absolute;resize: none;white-space: pre;{value}";
        }

        #endregion

        /// <summary>
        /// 设置文本元素的属性
        /// </summary>
        /// <param name="fontFamily">字体</param>
        /// <param name="fontSize">文字大小</param>
        internal void SetFontFamilyAndFontSize(string fontFamily, double fontSize)
        {
            _TextRichTextBox.SetFontFamilyAndFontSize(fontFamily, fontSize);
        }

        /// <summary>
        /// 获取文本框中文本的内容
        /// </summary>
        public string TextContent
        {
            get { return _TextRichTextBox.Text; }
        }

        /// <summary>
        /// 加载富文本的XAML源码
        /// </summary>
        /// <param name="sectionXaml"></param>
        internal void LoadXaml(string sectionXaml)
        {
            // Replaces the inner box's whole document with the given XAML; the item is not resized
            // here.
            _TextRichTextBox.XamlContent = sectionXaml;
        }

        /// <summary>
        /// 获取富文本的XAML源码
        /// </summary>
        /// <returns></returns>
        internal string GetXaml()
        {
            string xaml = string.Empty;
            try
            {
                // Any failure while serialising is logged, and an empty string is returned
                // instead.
                xaml = _TextRichTextBox.XamlContent;
            }
            catch (Exception ex)
            {
                _Logger.Log(LogType.FATAL, ex.Message, ex);
            }
            return xaml;
        }

        /// <summary>
        /// 设置行高
        /// </summary>
        /// <param name="lineHeight"></param>
        internal void SetLineHeight(double lineHeight)
        {
            // This only stores the spacing. It is applied to the document when the box is next
            // loaded, or when a font family, size or spacing change goes through SetPropertyValue.
            _TextRichTextBox.LineSpace = lineHeight;
        }

        /// <summary>
        /// 获取文本元素的行距
        /// </summary>
        /// <returns></returns>
        internal double GetLineSpace()
        {
            return _TextRichTextBox.LineSpace;
        }

        public event EventHandler SelectionTextChanged;

        public event EventHandler FontItemLayoutChanged;

        public FontCanvasItem()
        {
            // The logger is resolved from the services of Application.Current when the item is
            // created.
            _Logger = Application.Current.GetService<ILog>();

            _MetaEditRatioConverter = MetaEditFactory.CreateTextMetaEdit();
            this.Editable = true;

            _TextRichTextBox = new TextRichTextBox();
            // Only focus events are wired here; the text and selection events are attached and
            // detached by the two focus handlers.
            _TextRichTextBox.GotKeyboardFocus += RichTextBox_GotKeyboardFocus;
            _TextRichTextBox.LostKeyboardFocus += RichTextBox_LostKeyboardFocus;
            this.Content = _TextRichTextBox;
        }


        private void RichTextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Detaching here means resize and layout events caused by typing only occur while the
            // box is being edited.
            _TextRichTextBox.SelectionChanged -= RichTextBox_SelectionChanged;
            _TextRichTextBox.TextChanged -= RichTextBox_TextChanged;

            // Compared with the snapshot taken on focus, so a focus round trip without a net
            // change, such as typing a letter and deleting it again, reports nothing.
            if (TextContent != textContent)
            {
                UpdateCompleted();
            }
        }

        private void RichTextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Removing the handlers first keeps each one attached only once, even if focus is
            // gained twice without a loss in between.
            _TextRichTextBox.SelectionChanged -= RichTextBox_SelectionChanged;
            _TextRichTextBox.TextChanged -= RichTextBox_TextChanged;

            _TextRichTextBox.SelectionChanged += RichTextBox_SelectionChanged;
            _TextRichTextBox.TextChanged += RichTextBox_TextChanged;

            // Baseline for the change check in the focus-loss handler.
            textContent = TextContent;
        }


        private void RichTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The resize runs before the event, so listeners see the item's new size and HTML
            // values.
            AutoSize();
            FontItemLayoutChanged?.Invoke(this, new EventArgs());
        }


        private void RichTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Passes the box's selection change on, with this item as the sender.
            this.SelectionTextChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// 自动调整文本框宽度
        /// </summary>
        private void AutoAdjustWidth()
        {
            try
            {
                // The old width is read before UpdateWidth changes it, so scaleX is the
                // item-to-inner-box ratio from before the edit.
                var originalWidth = _TextRichTextBox.ActualWidth;
                var scaleX = this.ContentBox.ActualWidth / originalWidth;

                _TextRichTextBox.UpdateWidth();
                double tcWidth = _TextRichTextBox.Width;

                // If the inner box was not laid out yet, the element takes the new width as is.
                // Otherwise only the change, scaled to the element's size, is applied, taking
                // rotation into account. For example, going from 100 to 130 at scale 2 adds 60.
                if (double.IsNaN(originalWidth) || originalWidth == 0)
                {
                    // An item loaded from a template and not laid out yet has an ActualWidth of 0.
                    this.Width = tcWidth;
                }
                else
                {
                    this.SetWidthWithRotate((tcWidth - originalWidth) * scaleX);
                }
            }
            catch (Exception ex)
            {
                _Logger.Log(LogType.FATAL, ex.Message, ex);
            }
        }

        /// <summary>
        /// 自动调整文本框高度
        /// </summary>
        private void AutoAdjustHeight()
        {
            try
            {

                // Height is read here, not ActualHeight. It is NaN until a height has been set on
                // the inner box, and in that case the item takes the measured height directly.
                // Otherwise the change is scaled: an inner box going from 50 to 70 in an item 100
                // high (scale 2) adds 40.
                var originalHeight = _TextRichTextBox.Height;
                var scaleY = this.Height / originalHeight;
                _TextRichTextBox.UpdateHeight();

                double tcHeight = _TextRichTextBox.Height;


                if (double.IsNaN(originalHeight))
                {
                    this.Height = tcHeight;
                }
                else
                {
                    this.SetHeightWithRotate((tcHeight - originalHeight) * scaleY);
                }
            }
            catch (Exception ex)
            {
                _Logger.Log(LogType.FATAL, ex.Message, ex);
            }
        }

        public void AutoSize()
        {
            // Both adjustments finish before OnSizeCompleted, so the HTML size is computed once
            // from the final width and height.
            AutoAdjustWidth();
            AutoAdjustHeight();

            OnSizeCompleted();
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
            try
            {
                _TextRichTextBox.SetSelection(startLineIndex, charAtStartLine, endLineIndex, charAtEndLine);
            }
            catch (Exception ex)
            {
                _Logger.Log(LogType.FATAL, ex.Message, ex);
            }
        }

        /// <summary>
        /// 添加文字
        /// </summary>
        /// <param name="startLineIndex">开始字符经过的行数</param>
        /// <param name="caretPointAtLine">开始字符在行中的位置</param>
        /// <param name="value">添加的内容</param>
        public void AddText(int startLineIndex, int caretPointAtLine, string value)
        {
            try
            {
                // The item is resized only when the inner box reports that text was added.
                var result = _TextRichTextBox.AddText(startLineIndex, caretPointAtLine, value);

                if (result)
                    AutoSize();
            }
            catch (Exception ex)
            {
                _Logger.Log(LogType.FATAL, ex.Message, ex);
            }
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
            try
            {
                // Unlike AddText there is no result to check here, so the item is always resized.
                _TextRichTextBox.RemovedText(startLineIndex, charAtStartLine, endLineIndex, charAtEndLine);

                AutoSize();
            }
            catch (Exception ex)
            {
                _Logger.Log(LogType.FATAL, ex.Message, ex);
            }
        }

        /// <summary>
        /// 清空文本
        /// </summary>
        public void ClearText()
        {
            // The resize and the event follow only when the box reports that it cleared the text.
            // SelectionTextChanged is raised here directly because the box's own selection handler
            // is attached only while it has focus.
            var status = _TextRichTextBox.ClearText();
            if (status)
            {
                AutoSize();
                this.SelectionTextChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// 设置选择或者全部文字某个属性
        /// </summary>
        /// <param name="fontProperty"></param>
        /// <param name="value"></param>
        public void SetPropertyValue(FontProperty fontProperty, object value)
        {
            try
            {
                // The inner box returns false for alignment and colour changes, which leave the
                // text's extent as it was, so only the other properties trigger a resize.
                var status = _TextRichTextBox.SetPropertyValue(fontProperty, value);

                if (status)
                    AutoSize();
            }
            catch (Exception ex)
            {
                _Logger.Log(LogType.FATAL, ex.Message, ex);
            }
        }

        /// <summary>
        /// 获取选择或者全部文字某个属性
        /// </summary>
        /// <param name="fontProperty"></param>
        /// <returns></returns>
        public object GetPropertyValue(FontProperty fontProperty)
        {
            object res = null;
            // After Dispose the inner box is null, so every property reads as null.
            if (_TextRichTextBox == null)
            {
                return res;
            }

            try
            {
                res = _TextRichTextBox.GetPropertyValue(fontProperty);
                return res;
            }
            catch (Exception ex)
            {
                _Logger.Log(LogType.FATAL, ex.Message, ex);
            }
            return res;
        }

        public override void OnMoveCompleted()
        {
            try
            {
                // The visual parent must be a DiagramCanvas; otherwise the percent offsets keep
                // their old values, although the base handler still runs.
                var canvas = System.Windows.Media.VisualTreeHelper.GetParent(this) as DiagramCanvas;
                if (canvas != null)
                {

                    var canvasSize = new Size(canvas.Width, canvas.Height);
                    var displaySize = new Size(this.Width, this.Height);
                    var displayLocation = new Point(Canvas.GetLeft(this), Canvas.GetTop(this));
                    // The item's pixel position and size on the canvas become left and top percent
                    // offsets for the HTML page.
                    var percent = _MetaEditRatioConverter.ConverterToOffsetPercent(canvasSize, displaySize, displayLocation);

                    htmlLeftPercent = percent.X;
                    htmlTopPercent = percent.Y;
                }

                base.OnMoveCompleted();
            }
            catch (Exception ex)
            {
                _Logger.Log(LogType.FATAL, ex.Message, ex);
            }
        }

        public override void OnSizeCompleted()
        {
            try
            {
                // The pixel size is converted to the HTML size relative to the canvas size; with
                // no DiagramCanvas parent, the HTML size is left unchanged.
                var canvas = System.Windows.Media.VisualTreeHelper.GetParent(this) as DiagramCanvas;

                if (canvas != null)
                {
                    var canvasSize = new Size(canvas.Width, canvas.Height);
                    var displaySize = new Size(this.Width, this.Height);
                    var result = _MetaEditRatioConverter.ConverterToBasicSize(canvasSize, displaySize);

                    this.htmlWidth = result.Width;
                    this.htmlHeight = result.Height;
                }

                base.OnSizeCompleted();
            }
            catch (Exception ex)
            {
                _Logger.Log(LogType.FATAL, ex.Message, ex);
            }
        }

        public override void UpdateLayoutLocation()
        {
            try
            {
                // This uses the logical Parent, whereas the move and size handlers use the visual
                // parent.
                var canvas = this.Parent as DiagramCanvas;
                if (canvas != null)
                {
                    var canvasSize = new Size(canvas.Width, canvas.Height);
                    var displaySize = new Size(this.htmlWidth, this.htmlHeight);
                    var offsetPercent = new Point(this.htmlLeftPercent, this.htmlTopPercent);
                    // The inverse of the move and size handlers: the stored HTML size and percent
                    // offsets become a pixel position and size on the canvas's current size.
                    var result = _MetaEditRatioConverter.ConverterToDisplay(canvasSize, displaySize, offsetPercent);
                    Canvas.SetLeft(this, result.X);
                    Canvas.SetTop(this, result.Y);
                    this.Width = result.Width;
                    this.Height = result.Height;
                }

                // Rotation is reapplied even when no canvas parent is found.
                this.SetRotate(this.Rotate);
            }
            catch (Exception ex)
            {
                _Logger.Log(LogType.FATAL, ex.Message, ex);
            }
        }

        /// <summary>
        /// 是否发布过信息
        /// </summary>
        private bool bSendSaveTextEditMessage = false;

        protected override void Dispose(bool dispose)
        {
            if (dispose)
            {
                // The flag stays raised while the message is being sent, so a Dispose reached
                // again from a receiver of the message does not send it a second time.
                if (!bSendSaveTextEditMessage)
                {
                    bSendSaveTextEditMessage = true;
                    // An empty string is sent on the SaveTextEditMessage token through the MVVM
                    // Light default messenger.
                    Messenger.Default.Send<string>("", MessageTokenType.SaveTextEditMessage);
                    bSendSaveTextEditMessage = false;
                }

                if (_TextRichTextBox != null)
                {
                    // All four handlers are detached before the box is disposed, so no later event
                    // from the box reaches this item.
                    _TextRichTextBox.GotKeyboardFocus -= RichTextBox_GotKeyboardFocus;
                    _TextRichTextBox.LostKeyboardFocus -= RichTextBox_LostKeyboardFocus;
                    _TextRichTextBox.SelectionChanged -= RichTextBox_SelectionChanged;
                    _TextRichTextBox.TextChanged -= RichTextBox_TextChanged;

                    _TextRichTextBox.Dispose();
                    _TextRichTextBox = null;
                }
            }
            // Base cleanup runs in both the explicit path and the finalizer path.
            base.Dispose(dispose);
        }
    }
}
