/*
 * Text styling panel for one text clip on the timeline. It reads the clip's style from an edit
 * manager as a TextPropertyModel and exposes it as bindable values (alignment, font, colours,
 * opacity, spacing, size). Every setter writes the changed model back through the manager, marks
 * the panel as edited and calls PropertyEditSave. Manager events and the text methods
 * (SetSelection, AddText, RemoveText) turn flat editor offsets into line and column pairs, then
 * reload the model and raise change notifications. SaveProperties snapshots the clip's cached HTML
 * files before and after the manager saves the text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;
using MovieMaker.Common.Utls;
using MovieMaker.DataCache.Interfaces;
using MovieMaker.DependencyInjection;
using MovieMaker.Models;
using MovieMaker.Models.Base;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.CustomerListBoxModel;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.PropertyEditModel;
using MovieMaker.PropertyEditModule.Components.Common;
using MovieMaker.PropertyEditModule.Components.FontPropertyEdit;
using MovieMaker.PropertyEditModule.Views;
using System.Windows.Input;
using MovieMaker.LogFactory.ITF;

namespace MovieMaker.PropertyEditModule.ViewModels
{
    public class TextPropertyEditVM : PropertyEditBase
    {
        /// <summary>
        /// Set by every edit path and cleared only in SaveProperties, so a save does work only
        /// after something actually changed.
        /// </summary>
        bool _isEditing = false;
        IEditManage _EditManage;
        TextPropertyModel _TextModel;
        AddClipContent _ClipContent;

        /// <summary>
        /// Only a true value acts, so the false that a radio button sends when another alignment is
        /// picked is ignored. The getter compares the enum's name as a string.
        /// </summary>
        public bool IsFontAlignLeft
        {
            get
            {
                return _TextModel.FontAlignment.ToString() == "Left";
            }

            set
            {
                if (value && _EditManage != null)
                {
                    _TextModel.FontAlignment = TextAlignment.Left;
                    _EditManage.SetProperty(_TextModel);
                    _isEditing = true;
                    PropertyEditSave();
                }
            }
        }

        public bool IsFontAlignRight
        {
            get
            {
                return _TextModel?.FontAlignment.ToString() == "Right";
            }

            set
            {
                if (value && _EditManage != null)
                {
                    _TextModel.FontAlignment = TextAlignment.Right;
                    _EditManage.SetProperty(_TextModel);
                    _isEditing = true;
                    PropertyEditSave();
                }
            }
        }

        public bool IsFontAlignCenter
        {
            get
            {
                return _TextModel?.FontAlignment.ToString() == "Center";
            }

            set
            {
                if (value && _EditManage != null)
                {
                    _TextModel.FontAlignment = TextAlignment.Center;
                    _EditManage.SetProperty(_TextModel);
                    _isEditing = true;
                    PropertyEditSave();
                }
            }
        }

        /// <summary>
        /// The getter falls back to "Arial" when the model's font is not in FontFamiliyList, so the
        /// combo box never binds to a name it cannot show.
        /// </summary>
        public string FontFamily
        {
            get
            {
                var fontName = _TextModel?.FontFamily;
                var defaultFont = "Arial";
                if (!FontFamiliyList.Exists(k => k.SelectedValue == fontName))
                {
                    fontName = defaultFont;
                }
                return fontName;
            }

            set
            {
                if (_EditManage != null)
                {
                    _TextModel.FontFamily = value;
                    _EditManage.SetProperty(_TextModel);
                    _isEditing = true;
                    PropertyEditSave();
                }
            }
        }

        /// <summary>
        /// The getter drops the brush's alpha so it can match the palette, whose values are all
        /// opaque "#ff" strings. SolidColorBrush.ToString gives "#AARRGGBB", so "#80abcdef"
        /// lowercased becomes "#ffabcdef" and is looked up there; no match returns -1.
        /// </summary>
        public int FontForegroundIndex
        {
            get
            {
                var foreground = _TextModel?.Foreground?.ToString()?.ToLower();
                foreground = "#ff" + foreground?.Substring(3, 6);
                return FontForegroundList.FindIndex(t => t.SelectedValue == foreground);
            }

            // Only the RGB part comes from the palette; the current alpha is kept, so picking a
            // colour does not undo the Opacity setting. With no foreground yet, alpha defaults to
            // 255.
            set
            {
                if (value >= 0 && _EditManage != null)
                {
                    var foreground = _TextModel?.Foreground?.ToString()?.ToLower();
                    byte opacity = 255;
                    if (!string.IsNullOrEmpty(foreground))
                        opacity = ((Color)ColorConverter.ConvertFromString(foreground)).A;

                    var color = (Color)ColorConverter.ConvertFromString(FontForegroundList[value].SelectedValue);
                    color.A = opacity;
                    _TextModel.Foreground = new SolidColorBrush(color);
                    _EditManage.SetProperty(_TextModel);
                    _isEditing = true;
                    PropertyEditSave();
                }
            }
        }
        public int BackgroundIndex
        {
            get
            {
                var background = _TextModel?.Background?.ToString().ToLower();
                var index = BackgroundList.FindIndex(t => t.SelectedValue == background);

                // A background that is not in the palette, including a transparent one, falls back
                // to the last entry, which is the transparent item added in InitData.
                if (index < 0)
                {
                    index = BackgroundList.Count - 1;
                }

                return index;
            }

            set
            {
                // A negative index, which a combo box sends when nothing is selected, is ignored.
                // The last entry parses to a transparent colour.
                if (value >= 0 && _EditManage != null)
                {
                    var color = (Color)ColorConverter.ConvertFromString(BackgroundList[value].SelectedValue);
                    _TextModel.Background = new SolidColorBrush(color);
                    _EditManage.SetProperty(_TextModel);
                    _isEditing = true;
                    PropertyEditSave();
                }
            }
        }

        public bool FontIsBold
        {
            get
            {
                return _TextModel?.FontIsBold ?? false;
            }

            set
            {
                if (_EditManage != null)
                {
                    _TextModel.FontIsBold = value;
                    _EditManage.SetProperty(_TextModel);
                    _isEditing = true;
                    PropertyEditSave();
                }
            }
        }

        public bool FontIsItalic
        {
            get
            {
                return _TextModel?.FontIsItalic ?? false;
            }

            set
            {
                if (_EditManage != null)
                {
                    _TextModel.FontIsItalic = value;
                    _EditManage.SetProperty(_TextModel);
                    _isEditing = true;
                    PropertyEditSave();
                }
            }
        }

        public string FontLineSpacing
        {
            get
            {
                var fontLineSpacing = _TextModel.FontLineSpacing;
                // NaN in the model stands for automatic line spacing and is shown as "auto". The
                // setter turns "auto" back into NaN. Any other text must parse as a double written
                // with a dot, as the list's values are, or double.Parse throws inside the setter.
                if (double.IsNaN(fontLineSpacing))
                {
                    return "auto";
                }
                return fontLineSpacing.ToString(CultureInfo.InvariantCulture);
            }
            set
            {
                if (_EditManage != null)
                {
                    double lineSpacing = value == "auto" ? double.NaN : double.Parse(value, CultureInfo.InvariantCulture);
                    _TextModel.FontLineSpacing = lineSpacing;
                    _EditManage.SetProperty(_TextModel);
                    _isEditing = true;
                    PropertyEditSave();
                }
            }
        }

        public string FontSize
        {
            get
            {
                return _TextModel?.FontSize;
            }

            set
            {
                if (_EditManage != null)
                {
                    _TextModel.FontSize = value;
                    _EditManage.SetProperty(_TextModel);
                    _isEditing = true;
                    PropertyEditSave();
                }
            }
        }

        /// <summary>
        /// Opacity is the foreground alpha on a 0 to 100 scale. Alpha 128 gives 128 / 255 * 100,
        /// about 50.2.
        /// </summary>
        public double Opacity
        {
            get
            {
                double alpha = ((Color)ColorConverter.ConvertFromString(_TextModel?.Foreground?.ToString()?.ToLower())).A;
                return alpha / 255.0 * 100.0;
            }

            set
            {
                // The reverse cast truncates: 50 gives 50 * 255 / 100 = 127.5, stored as 127. So
                // reading back gives about 49.8, not exactly 50.
                if (value >= 0 && _EditManage != null)
                {
                    Color foreColor = (Color)ColorConverter.ConvertFromString(_TextModel?.Foreground?.ToString()?.ToLower());
                    foreColor.A = (byte)(value * 255 / 100);
                    Brush foreground = new SolidColorBrush(foreColor);
                    _TextModel.Foreground = foreground;
                    _EditManage.SetProperty(_TextModel);
                    _isEditing = true;
                    PropertyEditSave();
                }
            }
        }
        /// <summary>
        /// Read-only; text changes go through AddText and RemoveText, and the model is reloaded
        /// afterwards.
        /// </summary>
        public string FontContent
        {
            get
            {
                return _TextModel?.FontContent;
            }
        }

        /// <summary>
        /// Filled from the ISystemFont service in InitData; the FontFamily getter checks its
        /// values.
        /// </summary>
        public List<CoustomerComboBoxItem> FontFamiliyList { get; private set; }

        public List<CoustomerComboBoxItem> LetterSpacingList { get; private set; }

        public List<CoustomerComboBoxItem> LineSpacingList { get; private set; }

        public List<CoustomerComboBoxItem> FontSizeList { get; private set; }

        /// <summary>
        /// Colour palette shared by the foreground combo box and, with one extra item, by
        /// BackgroundList.
        /// </summary>
        public List<CoustomerComboBoxItem> FontForegroundList { get; private set; }
        /// <summary>
        /// Same items as FontForegroundList, plus a transparent item with empty display text
        /// appended as the last entry.
        /// </summary>
        public List<CoustomerComboBoxItem> BackgroundList { get; private set; }


        #region CommandBinding
        /// <summary>
        /// Bound to ReSetCommandExecute in InitCommand.
        /// </summary>
        public ICommand ReSetCommand { get; private set; }

        #endregion


        #region Private fields
        /// <summary>
        /// These arrays feed the size, line spacing and letter spacing combo boxes in InitData.
        /// They must be set up before the constructor calls InitData, which field initialisers
        /// make sure of.
        /// </summary>
        int[] _Size_comboBoxEditData = new[] { 8, 10, 12, 14, 16, 18, 20, 22, 24, 28, 32, 36, 40, 44, 48, 56, 62, 64, 68, 72, 80 };

        /// <summary>
        /// Kept as strings so "1.5" reaches the FontLineSpacing setter in the dot form that its
        /// invariant-culture parse expects.
        /// </summary>
        string[] _Line_comboBoxEditData = new[] { "1", "1.5", "2", "2.5", "3" };

        int[] _Letter_comboBoxEditData = new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 12, 14, 16, 18, 20, 25, 30, 35, 40, 50 };


        #endregion


        #region Constructor

        /// <summary>
        /// The public constructor chains to this one, so the lists and the command exist before the
        /// manager is assigned. _EditManage is still null here, so any setter a binding calls
        /// during setup does nothing.
        /// </summary>
        TextPropertyEditVM(ITimeLineItem timeLineItem, MovieMaker.LogFactory.ITF.ILog logger)
            : base(timeLineItem, logger)
        {
            InitData();
            InitCommand();
        }

        /// <summary>
        /// The model is loaded before the try block, so a failure in GetProperty on the manager is
        /// not caught here. If ContentData is not an AddClipContent, _ClipContent.ID throws; that
        /// is logged, and the event hookups and the original snapshot that follow it are skipped.
        /// </summary>
        public TextPropertyEditVM(IEditManage fontManagement, ITimeLineItem timeLineItem, MovieMaker.LogFactory.ITF.ILog logger)
            : this(timeLineItem, logger)
        {
            WriterLog("Text Edit begin initializing");
            _EditManage = fontManagement;

            UpdateTextModel();
            try
            {
                _ClipContent = timeLineItem.ContentData as AddClipContent;
                WriterLog(">>>>>>>Show Text Edit>>>>>>>>" + _ClipContent.ID);
                // These four subscriptions are removed again in Dispose.
                _EditManage.SelectionItemChanged += FontEditManagement_SelectionItemChanged;
                _EditManage.TextSelectionChanged += FontEditManagement_TextSelectionChanged;
                _EditManage.FontItemLayoutChanged += FontEditManagement_FontItemLayoutChanged;
                _EditManage.ChangedCompleted += FontEditManagement_ChangedCompleted;
                NotifyPropertyChanged();
                // The HTML state before any edit, which SaveProperties later pairs with the state
                // after the save.
                OriginalEditPropertiesModel = GetProperty(_ClipContent.ID);
            }
            catch (Exception ex)
            {
                this.WriterError(ex.StackTrace, ex);
            }
            WriterLog("Text Edit end initialized");
        }
        #endregion

        /// <summary>
        /// The order matters: the manager resets first, then the model is reloaded and every
        /// binding is refreshed, and only then is the reset saved as an edit. ApiClient.Pause comes
        /// last.
        /// </summary>
        private void ReSetCommandExecute(object obj)
        {
            try
            {
                _EditManage.Reset();
                UpdateTextModel();
                NotifyPropertyChanged();
                // NotifyPropertyChanged does not cover FontContent, so it is raised separately
                // because a reset can change the text.
                OnPropertyChanged("FontContent");
                _isEditing = true;
                PropertyEditSave();
                ApiClient.Pause(null);
            }
            catch (Exception ex)
            {
                this.WriterError(ex.StackTrace, ex);
            }
        }

        #region FontEditManagementEvent
        /// <summary>
        /// A new selected item may have other text and style, so both the style bindings and
        /// FontContent are refreshed.
        /// </summary>
        private void FontEditManagement_SelectionItemChanged(object sender, EventArgs e)
        {
            try
            {
                UpdateTextModel();
                NotifyPropertyChanged();

                OnPropertyChanged("FontContent");
            }
            catch (Exception ex)
            {
                this.WriterError(ex.StackTrace, ex);
            }
        }

        private void FontEditManagement_TextSelectionChanged(object sender, EventArgs e)
        {
            try
            {
                UpdateTextModel();
                NotifyPropertyChanged();

                OnPropertyChanged("FontContent");
            }
            catch (Exception ex)
            {
                this.WriterError(ex.StackTrace, ex);
            }
        }

        /// <summary>
        /// Only marks the panel as edited; saving waits for ChangedCompleted.
        /// </summary>
        private void FontEditManagement_FontItemLayoutChanged(object sender, EventArgs e)
        {
            _isEditing = true;
        }

        /// <summary>
        /// Marks the panel as edited and saves at once, because the manager reports the change as
        /// finished.
        /// </summary>
        private void FontEditManagement_ChangedCompleted(object sender, EventArgs e)
        {
            _isEditing = true;
            PropertyEditSave();
        }
        #endregion


        #region Internal and Private methods
        /// <summary>
        /// Any exception stops the remaining list building and is only logged. For example, if the
        /// font service is missing, fontInfos is null and the foreach throws, so the palettes and
        /// the size and spacing lists stay null.
        /// </summary>
        void InitData()
        {
            try
            {
                var fontInfos = Application.Current.GetService<ISystemFont>()?.GetSystemFont();
                this.FontFamiliyList = new List<CoustomerComboBoxItem>();
                foreach (var item in fontInfos)
                {
                    this.FontFamiliyList.Add(item);
                }

                // Each item uses the same string as display text and value, always in "#ffRRGGBB"
                // form, which FontForegroundIndex relies on.
                this.FontForegroundList = new List<CoustomerComboBoxItem>(48)
                           {
                                new CoustomerComboBoxItem("#ffbbd7f2","#ffbbd7f2"),
                                new CoustomerComboBoxItem("#ffc8bbf2","#ffc8bbf2"),
                                new CoustomerComboBoxItem("#fff1bbf2","#fff1bbf2"),
                                new CoustomerComboBoxItem("#fff19ddd","#fff19ddd"),
                                new CoustomerComboBoxItem("#fff2bbc9","#fff2bbc9"),
                                new CoustomerComboBoxItem("#fff2d6bb","#fff2d6bb"),
                                new CoustomerComboBoxItem("#ffe5f2bb","#ffe5f2bb"),
                                new CoustomerComboBoxItem("#ffbbf2bb","#ffbbf2bb"),
                                new CoustomerComboBoxItem("#ffbbf2e4","#ffbbf2e4"),
                                new CoustomerComboBoxItem("#ff6aace2","#ff6aace2"),
                                new CoustomerComboBoxItem("#ff826ae2","#ff826ae2"),
                                new CoustomerComboBoxItem("#ffdc6ae2","#ffdc6ae2"),
                                new CoustomerComboBoxItem("#ffe26a8e","#ffe26a8e"),
                                new CoustomerComboBoxItem("#ffe2a06a","#ffe2a06a"),
                                new CoustomerComboBoxItem("#ffcae26a","#ffcae26a"),
                                new CoustomerComboBoxItem("#ff70e26a","#ff70e26a"),
                                new CoustomerComboBoxItem("#ff6ae2be","#ff6ae2be"),
                                new CoustomerComboBoxItem("#ff447bdc","#ff447bdc"),
                                new CoustomerComboBoxItem("#ff6544bc","#ff6544bc"),
                                new CoustomerComboBoxItem("#ffbc44b8","#ffbc44b8"),
                                new CoustomerComboBoxItem("#ffbc445f","#ffbc445f"),
                                new CoustomerComboBoxItem("#ffbc8344","#ffbc8344"),
                                new CoustomerComboBoxItem("#ff9bbc44","#ff9bbc44"),
                                new CoustomerComboBoxItem("#ff44bc47","#ff44bc47"),
                                new CoustomerComboBoxItem("#ff44bca1","#ff44bca1"),
                                new CoustomerComboBoxItem("#ff144791","#ff144791"),
                                new CoustomerComboBoxItem("#ff3e1491","#ff3e1491"),
                                new CoustomerComboBoxItem("#ff911485","#ff911485"),
                                new CoustomerComboBoxItem("#ff911428","#ff911428"),
                                new CoustomerComboBoxItem("#ff915e14","#ff915e14"),
                                new CoustomerComboBoxItem("#ff669114","#ff669114"),
                                new CoustomerComboBoxItem("#ff149120","#ff149120"),
                                new CoustomerComboBoxItem("#ff14917d","#ff14917d"),
                                new CoustomerComboBoxItem("#ff112754","#ff112754"),
                                new CoustomerComboBoxItem("#ff2d1154","#ff2d1154"),
                                new CoustomerComboBoxItem("#ff541148","#ff541148"),
                                new CoustomerComboBoxItem("#ff541116","#ff541116"),
                                new CoustomerComboBoxItem("#ff543e11","#ff543e11"),
                                new CoustomerComboBoxItem("#ff385411","#ff385411"),
                                new CoustomerComboBoxItem("#ff11541d","#ff11541d"),
                                new CoustomerComboBoxItem("#ff11544f","#ff11544f"),
                                new CoustomerComboBoxItem("#ff000000","#ff000000"),
                                new CoustomerComboBoxItem("#ff292929","#ff292929"),
                                new CoustomerComboBoxItem("#ff4c4c4c","#ff4c4c4c"),
                                new CoustomerComboBoxItem("#ff707070","#ff707070"),
                                new CoustomerComboBoxItem("#ff949494","#ff949494"),
                                new CoustomerComboBoxItem("#ffb8b8b8","#ffb8b8b8"),
                                new CoustomerComboBoxItem("#ffdbdbdb","#ffdbdbdb"),
                                new CoustomerComboBoxItem("#ffffffff","#ffffffff")

                            };
                // The list is copied so that adding the transparent item does not change the
                // foreground palette. BackgroundIndex relies on that item being last.
                this.BackgroundList = new List<CoustomerComboBoxItem>(this.FontForegroundList);
                this.BackgroundList.Add(new CoustomerComboBoxItem(string.Empty, Colors.Transparent.ToString()));

                this.FontSizeList = new List<CoustomerComboBoxItem>();
                for (int i = 0; i < _Size_comboBoxEditData.Length; i++)
                {
                    // Display text and value are the same number as text, matching the
                    // string-typed FontSize property.
                    this.FontSizeList.Add(new CoustomerComboBoxItem(_Size_comboBoxEditData[i].ToString(), _Size_comboBoxEditData[i].ToString()));
                }

                this.LetterSpacingList = new List<CoustomerComboBoxItem>();
                for (int i = 0; i < _Letter_comboBoxEditData.Length; i++)
                {
                    this.LetterSpacingList.Add(new CoustomerComboBoxItem(_Letter_comboBoxEditData[i].ToString(), _Letter_comboBoxEditData[i].ToString()));
                }

                this.LineSpacingList = new List<CoustomerComboBoxItem>();
                for (int i = 0; i < _Line_comboBoxEditData.Length; i++)
                {
                    this.LineSpacingList.Add(new CoustomerComboBoxItem(_Line_comboBoxEditData[i].ToString(), _Line_comboBoxEditData[i].ToString()));
                }
            }
            catch (Exception ex)
            {
                this.WriterError(ex.StackTrace, ex);
            }

        }
        void InitCommand()
        {
            ReSetCommand = new CommandBase(ReSetCommandExecute);
        }

        /// <summary>
        /// Raises a change for every style property the view binds, so one call refreshes the whole
        /// panel after the model is replaced. FontContent is left out on purpose; callers raise it
        /// when the text itself may differ.
        /// </summary>
        private void NotifyPropertyChanged()
        {
            try
            {
                OnPropertyChanged("IsFontAlignLeft");
                OnPropertyChanged("IsFontAlignRight");
                OnPropertyChanged("IsFontAlignCenter");
                OnPropertyChanged("FontFamily");
                OnPropertyChanged("FontIsBold");
                OnPropertyChanged("FontIsItalic");
                OnPropertyChanged("FontLineSpacing");
                OnPropertyChanged("FontSize");
                OnPropertyChanged("FontForegroundIndex");
                OnPropertyChanged("BackgroundIndex");
                OnPropertyChanged("Opacity");
            }
            catch (Exception ex)
            {
                this.WriterError(ex.StackTrace, ex);
            }
        }
        /// <summary>
        /// Reads the clip's normal and full-screen HTML from the temp cache folder, named by clip
        /// ID. A missing file gives an empty string instead of an error.
        /// </summary>
        TextEditPropertiesModel GetProperty(string ID)
        {
            var htmlPath = Path.Combine(PathUtils.TempFilesCachPath, ID + ".HTML");
            var fsHtmlPath = Path.Combine(PathUtils.TempFilesCachPath, ID + "_fullscreen.HTML");
            string htmlContent = string.Empty;
            string fsHtmlContent = string.Empty;
            if (File.Exists(htmlPath))
            {
                htmlContent = File.ReadAllText(htmlPath);
            }
            if (File.Exists(fsHtmlPath))
            {
                fsHtmlContent = File.ReadAllText(fsHtmlPath);
            }

            return new TextEditPropertiesModel(htmlContent, fsHtmlContent);
        }
        /// <summary>
        /// The `as` cast leaves _TextModel null if the manager returns another model type. The
        /// getters that use `?.` then fall back to defaults.
        /// </summary>
        void UpdateTextModel()
        {
            _TextModel = _EditManage.GetProperty() as TextPropertyModel;
        }
        #endregion

        public void SetSelection(int startOffset, int selectionLength)
        {
            try
            {
                var blockId = FontContent.GetLineIndexFromCharacterIndex(startOffset);
                var offset = startOffset - FontContent.GetCharacterIndexFromLineIndex(blockId);

                var endBlockId = FontContent.GetLineIndexFromCharacterIndex(startOffset + selectionLength);
                var endOffset = startOffset + selectionLength - FontContent.GetCharacterIndexFromLineIndex(endBlockId);

                _EditManage?.SetSelectionText(blockId, offset, endBlockId, endOffset);
                UpdateTextModel();
                NotifyPropertyChanged();
            }
            catch (Exception ex)
            {
                this.WriterError(ex.StackTrace, ex);
            }
        }

        /// <summary>
        /// The line positions are measured in FontContent before the model is reloaded, so they
        /// refer to the text as it was before the removal. The panel counts as edited only when the
        /// editor's text differs from the model's.
        /// </summary>
        public void RemoveText(int offset, int removedLength, string textContent)
        {
            try
            {
                _isEditing = _TextModel.FontContent != textContent;

                var lineIndex = FontContent.GetLineIndexFromCharacterIndex(offset);
                var innerOffset = offset - FontContent.GetCharacterIndexFromLineIndex(lineIndex);

                var endLineIndex = FontContent.GetLineIndexFromCharacterIndex(offset + removedLength);
                var endInnerOffset = offset + removedLength - FontContent.GetCharacterIndexFromLineIndex(endLineIndex);

                _EditManage.RemoveText(lineIndex, innerOffset, endLineIndex, endInnerOffset);

                UpdateTextModel();
            }
            catch (Exception ex)
            {
                this.WriterError(ex.Message, ex);
            }
        }

        /// <summary>
        /// The inserted text is cut from the editor's new text, where it sits at offset. Its line
        /// and column come from the old model text, where the insertion point already exists. The
        /// model is reloaded only after the manager has added the text.
        /// </summary>
        public void AddText(int offset, int addLength, string textContent)
        {
            try
            {
                _isEditing = _TextModel.FontContent != textContent;

                var addedText = textContent.Substring(offset, addLength);
                var lineIndex = FontContent.GetLineIndexFromCharacterIndex(offset);
                var innerOffset = offset - FontContent.GetCharacterIndexFromLineIndex(lineIndex);

                _EditManage.AddText(lineIndex, innerOffset, addedText);
                UpdateTextModel();
            }
            catch (Exception ex)
            {
                this.WriterError(ex.Message, ex);
            }
        }

        #region IPropertyEdit
        public override string Title
        {
            get
            {
                return "Text Property";
            }
        }
        /// <summary>
        /// A new view is built on each read, bound to this view model.
        /// </summary>
        public override object EditContainer
        {
            get
            {
                return new TextPropertyEditView(this);
            }
        }

        public override bool IsEditing
        {
            get
            {
                return _isEditing;
            }
        }
        /// <summary>
        /// Does nothing unless an edit is pending. If the manager saves the text, the new HTML
        /// snapshot is tagged with this clip's timeline item. If the save fails,
        /// NewEditPropertiesModel is left as it was. Afterwards the flag is cleared, the base save
        /// runs, and the current files become the new original, so the next save starts from here.
        /// </summary>
        internal override void SaveProperties()
        {
            if (_isEditing)
            {
                if (_EditManage.SaveText())
                {
                    NewEditPropertiesModel = GetProperty(_ClipContent.ID);
                    NewEditPropertiesModel.TimeLineItem = LineItem;
                }

                _isEditing = false;
                base.SaveProperties();
                OriginalEditPropertiesModel = GetProperty(_ClipContent.ID);
            }

        }

        /// <summary>
        /// Removes the handlers added in the public constructor. This is skipped when no manager
        /// was given.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_EditManage != null)
            {
                _EditManage.SelectionItemChanged -= FontEditManagement_SelectionItemChanged;
                _EditManage.TextSelectionChanged -= FontEditManagement_TextSelectionChanged;
                _EditManage.FontItemLayoutChanged -= FontEditManagement_FontItemLayoutChanged;
                _EditManage.ChangedCompleted -= FontEditManagement_ChangedCompleted;
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
