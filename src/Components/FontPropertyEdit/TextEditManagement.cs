/*
 * Manages the items of one text clip. It tracks the selected canvas item, forwards text edits and
 * font property changes to a FontCanvasItem, and saves and reloads the clip as HTML in the temp
 * cache. SetSelectedItem hooks ChangedCompleted on whichever item is chosen, and the text and
 * layout events on the font item, re-raising them through the base Run methods. SaveHtmlDocument
 * writes two HTML files named after the clip ID, and GetCanvasItem rebuilds items from the first
 * of them. ResetText swaps every item on the DiagramCanvas for ones rebuilt from that file, inside
 * the begin and end callbacks registered by SetResetEvent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using MovieMaker.Common.Utls;
using MovieMaker.Controls;
using MovieMaker.DependencyInjection;
using MovieMaker.HtmlService;
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EditDataModel;
using MovieMaker.PropertyEditModule.Primitives.Extensions;
using MovieMaker.UICommon.Helper;

namespace MovieMaker.PropertyEditModule.Components.FontPropertyEdit
{
    public class TextEditManagement : DiagramEditBase
    {
        /// <summary>
        /// The FontCanvasItem that receives text and font changes; once set, it stays until another
        /// FontCanvasItem is selected.
        /// </summary>
        private FontCanvasItem selectionItem;
        public FontCanvasItem SelectItem
        {
            get { return selectionItem; }
        }
        public TextEditManagement(ITimeLineItem timeLineItem, ILog in_logger) : base(timeLineItem, in_logger)
        {
        }

        #region Overrides

        /// <summary>
        /// The item whose ChangedCompleted event is hooked; unlike selectionItem, it can be any
        /// CanvasItem.
        /// </summary>
        private CanvasItem currentCanvasItem;
        protected override void SetSelectedItem(CanvasItem canvasItem)
        {
            // The old item is unhooked first; otherwise repeated selections would leave several
            // handlers firing on it.
            if (this.currentCanvasItem != null)
            {
                this.currentCanvasItem.ChangedCompleted -= SelectionItem_ChangedCompleted;
            }

            this.currentCanvasItem = canvasItem;
            if (this.currentCanvasItem != null)
            {
                this.currentCanvasItem.ChangedCompleted += SelectionItem_ChangedCompleted;
            }

            CanvasItem selectionItem = canvasItem;
            // Falls back to the first FontCanvasItem in the list only while none is held yet, for
            // example when an image is the first item selected.
            if (this.selectionItem == null && !(selectionItem is FontCanvasItem))
            {
                selectionItem = this.canvasItemList.FirstOrDefault(t => t is FontCanvasItem);
            }
            // A non-font item selected after a font item changes neither selectionItem nor the
            // base selection; only its ChangedCompleted hook is kept.
            if (selectionItem is FontCanvasItem)
            {
                if (this.selectionItem != null)
                {
                    this.selectionItem.SelectionTextChanged -= SelectionItem_SelectionTextChanged;
                    this.selectionItem.FontItemLayoutChanged -= SelectionItem_FontItemLayoutChanged;
                }
                this.selectionItem = selectionItem as FontCanvasItem;
                if (this.selectionItem != null)
                {
                    this.selectionItem.SelectionTextChanged += SelectionItem_SelectionTextChanged;
                    this.selectionItem.FontItemLayoutChanged += SelectionItem_FontItemLayoutChanged;
                }
                // The base receives the item that was actually chosen, not the fallback font item.
                base.SetSelectedItem(canvasItem);
            }
        }

        private void SelectionItem_SelectionTextChanged(object sender, EventArgs e)
        {
            this.RunTextSelectionChanged(sender, e);
        }

        private void SelectionItem_ChangedCompleted(object sender, EventArgs e)
        {
            this.RunChangedCompleted(sender, e);
        }

        private void SelectionItem_FontItemLayoutChanged(object sender, EventArgs e)
        {
            this.RunFontItemLayoutChanged(sender, e);
        }

        public bool SaveHtmlDocument()
        {
            if (this.canvasItemList == null || this.canvasItemList.Count() == 0)
            {
                throw new ArgumentNullException("CanvasItem Collection is not null or Empty");
            }
            // Items are converted in list order. The page is saved as the clip ID plus .HTML, the
            // file GetCanvasItem reads back, and the full-screen page as the ID plus
            // _fullscreen.HTML.
            IEnumerable<EditItemBase> editItemCollect = this.canvasItemList.ConverterBy();
            string filePath = Path.Combine(PathUtils.TempFilesCachPath, this.CurrentClipContent.ID + ".HTML");
            string fullscreenFilePath = Path.Combine(PathUtils.TempFilesCachPath, this.CurrentClipContent.ID + "_fullscreen.HTML");

            XamlToHtmlByDocument xamlToHtmlByDocument = new XamlToHtmlByDocument();
            xamlToHtmlByDocument.SaveHtml(filePath, fullscreenFilePath, editItemCollect);
            // Returns true whenever no exception is thrown; failures surface only as exceptions.
            return true;
        }

        public override void SetSelectionText(int startLineIndex, int charAtStartLine, int endLineIndex, int charAtEndLine)
        {
            // This and the other text edit methods do nothing when no FontCanvasItem is selected.
            this.SelectItem?.SetSelection(startLineIndex, charAtStartLine, endLineIndex, charAtEndLine);
        }

        public override void AddText(int startLineIndex, int caretPointAtLine, string value)
        {
            this.SelectItem?.AddText(startLineIndex, caretPointAtLine, value);
        }

        public override void RemoveText(int startLineIndex, int charAtStartLine, int endLineIndex, int charAtEndLine)
        {
            selectionItem?.RemovedText(startLineIndex, charAtStartLine, endLineIndex, charAtEndLine);
        }

        public void ResetText()
        {
            try
            {
                // The begin callback runs first, and the finally block makes sure the end callback
                // also runs, even on the early return or an exception.
                this._ResetBeginAction?.Invoke();
                if (this.CurrentClipContent != null)
                {
                    // The canvas is found through the first item of this manager's list, and that
                    // item's index is also where the new items are inserted.
                    var lastItem = this.canvasItemList.FirstOrDefault();
                    DiagramCanvas diagramCanvas = lastItem.GetParent<DiagramCanvas>();
                    if (diagramCanvas == null)
                    {
                        return;
                    }

                    try
                    {
                        // A failed copy is only logged as a warning; the reset continues with
                        // whatever HTML file is already cached.
                        FileHelper.CopyHtml(this.CurrentClipContent.RawModel, this.CurrentClipContent.ID);
                    }
                    catch (Exception exception)
                    {
                        m_logger.Log(LogFactory.LogType.Warn, "text reset copy html fail.", exception);
                    }
                    

                    // The new items are built before anything is removed, so if reading the HTML
                    // throws, the canvas keeps its old items.
                    var editItemList = this.GetCanvasItem(this.CurrentClipContent);
                    // For example, children [bg, t1, t2, overlay] with the list [t1, t2] give
                    // index 1. After removal, the new items go in at index 1, between bg and
                    // overlay, so the text keeps its place in the child order.
                    int lastItemIndex = diagramCanvas.Children.IndexOf(lastItem);
                    int selectedItemIndex = lastItemIndex;
                    if (diagramCanvas.SelectedItem != null)
                    {
                        selectedItemIndex = diagramCanvas.Children.IndexOf(diagramCanvas.SelectedItem);
                    }

                    foreach (CanvasItem item in this.canvasItemList)
                    {
                        diagramCanvas.Remove(item);
                    }
                    this.canvasItemList.Clear();
                    this.canvasItemList.AddRange(editItemList);
                    diagramCanvas.InsertRange(lastItemIndex, this.canvasItemList);

                    // The new items arrive with the ZIndex values the converter gave them, and
                    // SetZIndex offsets those by the stored start index.
                    this.SetZIndex(this.startZIndex);
                    // Reselection is done by the old index, so it may land on a different item if
                    // the new list has a different length; past the end it takes the last item.
                    CanvasItem selectItem = diagramCanvas.Children[Math.Min(selectedItemIndex, diagramCanvas.Children.Count - 1)] as CanvasItem;
                    if (selectItem != null)
                    {
                        diagramCanvas.SelectedItem = selectItem;
                        this.SetSelectionItem(selectItem);
                    }
                    diagramCanvas.UpdateItemLayOut();
                }
            }
            finally
            {
                this._ResetEndAction?.Invoke();
            }
        }

        /// <summary>
        /// Each item's current ZIndex is shifted by startIndex while keeping their relative order;
        /// for example, 0, 1 and 2 with a startIndex of 10 become 10, 11 and 12.
        /// </summary>
        public override void SetZIndex(int startIndex)
        {
            base.SetZIndex(startIndex);
            foreach (var controlItem in this.canvasItemList)
            {
                int controlIndex = Panel.GetZIndex(controlItem);
                Panel.SetZIndex(controlItem, startIndex + controlIndex);
            }
        }

        /// <summary>
        /// Reads the same file, the clip ID plus .HTML, that SaveHtmlDocument writes.
        /// </summary>
        protected override List<CanvasItem> GetCanvasItem(ContentBase contentBase)
        {
            string filePath = Path.Combine(PathUtils.TempFilesCachPath, contentBase.ID + ".HTML");
            if (!File.Exists(filePath))
            {
                // A missing cache file is an error; null is returned only when the converter gives
                // no items.
                throw new InvalidOperationException("File is not Exists");
            }
            var editItemCollect = Application.Current.GetService<IHtmlToXamlConverter>().Converter(filePath).ConverterTo();
            if (editItemCollect == null)
            {
                return null;
            }
            return editItemCollect.ToList<CanvasItem>();
        }

        private Action _ResetBeginAction;
        private Action _ResetEndAction;
        /// <summary>
        /// Handlers are removed before each item is disposed, so no events reach this manager
        /// during or after disposal; the reset callbacks are dropped as well.
        /// </summary>
        protected override void Dispose(bool dispose)
        {
            if (dispose)
            {
                //Remove Event
                if (this.currentCanvasItem != null)
                {
                    this.currentCanvasItem.ChangedCompleted -= SelectionItem_ChangedCompleted;
                    this.currentCanvasItem.Dispose();
                    this.currentCanvasItem = null;
                }

                if (this.selectionItem != null)
                {
                    this.selectionItem.SelectionTextChanged -= SelectionItem_SelectionTextChanged;
                    this.selectionItem.FontItemLayoutChanged -= SelectionItem_FontItemLayoutChanged;
                    this.selectionItem.Dispose();
                    this.selectionItem = null;
                }

                this._ResetBeginAction = null;
                this._ResetEndAction = null;
            }
            base.Dispose(dispose);
        }
        #endregion
        /// <summary>
        /// Returns defaultValue for null and for DependencyProperty.UnsetValue. Any other value is
        /// cast to T, so a value of an incompatible type throws an InvalidCastException.
        /// </summary>
        private T GetProperty<T>(object property, T defaultValue)
        {
            T emptyValue = defaultValue;
            if (property != null && property != DependencyProperty.UnsetValue)
            {
                emptyValue = (T)property;
            }
            return emptyValue;
        }

        private TextPropertyModel GetTextProperty()
        {
            TextPropertyModel textPropertyModel = new TextPropertyModel();
            var fontFamilyValue = this.SelectItem?.GetPropertyValue(FontProperty.FontFamily);
            // When nothing is selected, or the selection mixes values, the font family defaults to
            // Arial, and the font size to an empty string.
            textPropertyModel.FontFamily = this.GetProperty<object>(fontFamilyValue, "Arial").ToString();

            var fontSizeValue = this.SelectItem?.GetPropertyValue(FontProperty.FontSize);
            textPropertyModel.FontSize = this.GetProperty<object>(fontSizeValue, "").ToString();

            var fontLineHeightValue = this.SelectItem?.GetPropertyValue(FontProperty.FontLineSpacing);
            // NaN stands for no line spacing value.
            textPropertyModel.FontLineSpacing = this.GetProperty(fontLineHeightValue, double.NaN);

            var fontIsBoldValue = this.SelectItem?.GetPropertyValue(FontProperty.FontIsBold);
            // Only FontWeights.Bold counts as bold; any other weight, such as SemiBold, reads as
            // false.
            textPropertyModel.FontIsBold = this.GetProperty(fontIsBoldValue, FontWeights.Normal) == FontWeights.Bold;

            var fontIsItalicValue = this.SelectItem?.GetPropertyValue(FontProperty.FontIsItalic);
            textPropertyModel.FontIsItalic = this.GetProperty(fontIsItalicValue, FontStyles.Normal) == FontStyles.Italic;

            var fontAlignmentValue = this.SelectItem?.GetPropertyValue(FontProperty.FontAlignment);
            textPropertyModel.FontAlignment = this.GetProperty(fontAlignmentValue, TextAlignment.Left);

            var fontForegroundValue = this.SelectItem?.GetPropertyValue(FontProperty.Foreground);
            // Transparent is used for both brushes when no value is available.
            textPropertyModel.Foreground = this.GetProperty(fontForegroundValue, Brushes.Transparent);

            var fontBackgroundValue = this.SelectItem?.GetPropertyValue(FontProperty.Background);
            textPropertyModel.Background = this.GetProperty(fontBackgroundValue, Brushes.Transparent);

            // This is null when nothing is selected.
            textPropertyModel.FontContent = this.SelectItem?.TextContent;

            return textPropertyModel;
        }

        public override object GetProperty()
        {
            return this.GetTextProperty();
        }

        /// <summary>
        /// Any object that is not a TextPropertyModel is ignored.
        /// </summary>
        public override void SetProperty(object property)
        {
            var propertyModel = property as TextPropertyModel;
            if (propertyModel != null)
            {
                // The current values are read first, so only properties that differ are written to
                // the selection and the rest are left untouched.
                var lastPropertyModel = this.GetTextProperty();
                if (propertyModel.FontFamily != lastPropertyModel.FontFamily)
                {
                    // A null family is written as an empty string.
                    var fontFamilyValue = propertyModel.FontFamily ?? "";
                    this.SelectItem?.SetPropertyValue(FontProperty.FontFamily, fontFamilyValue);
                }
                if (propertyModel.FontSize != lastPropertyModel.FontSize)
                {
                    this.SelectItem?.SetPropertyValue(FontProperty.FontSize, propertyModel.FontSize);
                }
                // Equals, so that NaN (automatic) counts as equal to NaN.
                if (!propertyModel.FontLineSpacing.Equals(lastPropertyModel.FontLineSpacing))
                {
                    this.SelectItem?.SetPropertyValue(FontProperty.FontLineSpacing, propertyModel.FontLineSpacing);
                }
                if (propertyModel.FontIsBold != lastPropertyModel.FontIsBold)
                {
                    this.SelectItem?.SetPropertyValue(FontProperty.FontIsBold, propertyModel.FontIsBold ? FontWeights.Bold : FontWeights.Normal);
                }
                if (propertyModel.FontIsItalic != lastPropertyModel.FontIsItalic)
                {
                    this.SelectItem?.SetPropertyValue(FontProperty.FontIsItalic, propertyModel.FontIsItalic ? FontStyles.Italic : FontStyles.Normal);
                }
                if (propertyModel.FontAlignment != lastPropertyModel.FontAlignment)
                {
                    this.SelectItem?.SetPropertyValue(FontProperty.FontAlignment, propertyModel.FontAlignment);
                }
                // Brushes are compared by reference, so a new brush instance with the same colour
                // still counts as a change and is written.
                if (propertyModel.Foreground != lastPropertyModel.Foreground)
                {
                    this.SelectItem?.SetPropertyValue(FontProperty.Foreground, propertyModel.Foreground);
                }
                if (propertyModel.Background != lastPropertyModel.Background)
                {
                    this.SelectItem?.SetPropertyValue(FontProperty.Background, propertyModel.Background);
                }
            }
        }

        public override bool SaveText()
        {
            return this.SaveHtmlDocument();
        }

        /// <summary>
        /// Each call replaces the callbacks set before it; ResetText invokes them around every
        /// reset.
        /// </summary>
        public override void SetResetEvent(Action resetBegin, Action resetEnd)
        {
            this._ResetBeginAction = resetBegin;
            this._ResetEndAction = resetEnd;
        }

        public override void Reset()
        {
            this.ResetText();
        }
    }
}
