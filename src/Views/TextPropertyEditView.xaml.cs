/*
 * Connects the text box of the text property panel to TextPropertyEditVM. While the box has
 * keyboard focus, each text edit and each selection change is forwarded to the view model. On
 * focus loss, or on a PropertyTextReplace message, the edit is saved through PropertyEditSave. A
 * save happens only when the view model reports editing or the text differs from the snapshot
 * taken at focus gain. A button press while preview is stopped blocks the focus-loss save until
 * the button is released.
 */
using MovieMaker.LogFactory;
using GalaSoft.MvvmLight.Messaging;
using MovieMaker.Models.Model;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.PropertyEditModule.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MovieMaker.DependencyInjection;

namespace MovieMaker.PropertyEditModule.Views
{
    /// <summary>
    /// TextPropertyEditView.xaml 的交互逻辑
    /// </summary>
    public partial class TextPropertyEditView : UserControl
    {
        private TextPropertyEditVM _ViewModel;
        /// <summary>
        /// Snapshot of the box text taken at focus gain; SaveEditData compares against it to detect
        /// a change.
        /// </summary>
        private string textContent=string.Empty;
        /// <summary>
        /// Set at focus gain and cleared after each save, so a later save without new focus needs
        /// IsEditing to be true.
        /// </summary>
        private bool isInitContent=false;
        /// <summary>
        /// 是否需要保存更新 否则的话会提前保存
        /// </summary>
        private bool _needSaveUpdate=true;

        private LogFactory.ITF.ILog m_logger;
        /// <summary>
        /// The Replace message is registered with this view as recipient while the view is in the
        /// tree, so a view that was replaced no longer saves its old view model.
        /// </summary>
        public TextPropertyEditView(TextPropertyEditVM textPropertyEditVM)
        {
            InitializeComponent();
            // The logger is resolved through the application's service lookup and records
            // exceptions thrown by the text handlers.
            m_logger = Application.Current.GetService<LogFactory.ITF.ILog>();
            _ViewModel = textPropertyEditVM;
            this.DataContext = textPropertyEditVM;
            txtFontContent.LostKeyboardFocus += this.TxtFontContent_LostKeyboardFocus;
            txtFontContent.GotKeyboardFocus += this.TxtFontContent_GotKeyboardFocus;
            //保存文字的Replace方法
            this.Loaded += (sender, e) => Messenger.Default.Register<string>(this, MessageTokenType.PropertyTextReplace, SaveTextPropertyEdit);
            // Unregister<string>(this) removes every string-message registration of this view, not
            // only the replace token.
            this.Unloaded += (sender, e) => Messenger.Default.Unregister<string>(this);
        }

        private void SaveTextPropertyEdit(string msg)
        {
           SaveEditData();
        }

       

        private void TxtFontContent_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Handlers are attached only while the box is focused, so text or selection changes
            // made while unfocused are not forwarded to the view model.
            txtFontContent.SelectionChanged += TxtFontContent_SelectionChanged;
            txtFontContent.TextChanged += TxtFontContent_TextChanged;
            textContent = txtFontContent.Text;
            isInitContent = true;
        }

        private void TxtFontContent_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            txtFontContent.SelectionChanged -= TxtFontContent_SelectionChanged;
            txtFontContent.TextChanged -= TxtFontContent_TextChanged;
            if (_needSaveUpdate)
            {
                SaveEditData();
            }
        }

        /// <summary>
        /// 保存编辑数据
        /// </summary>
        private void SaveEditData()
        {
            // Example: focus on "abc", type "d", then leave the box; "abcd" differs from the
            // snapshot, so the save runs and isInitContent resets.
            if ((_ViewModel.IsEditing) ||
               (isInitContent && txtFontContent.Text != textContent))
            {
                isInitContent = false;
                _ViewModel?.PropertyEditSave();
            }
        }

        private void Button_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //判断预览状态 为停止状态时才允许更新
            if (ApiClient.GetPreviewStatus()==PlayStatus.stop)
            {
                // Preview mouse-down fires before the click moves focus off the text box, so the
                // focus loss that follows skips its save.
                _needSaveUpdate = false;
            }
        }
        /// <summary>
        /// 开启保存更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!_needSaveUpdate)
            {
                // Saving is re-enabled on release whatever the preview state is.
                _needSaveUpdate = true;
            }
        }

        private void TxtFontContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Only the first change entry is forwarded. Removal is reported before addition,
                // so typing 1 character over a 2-character selection at offset 3 calls
                // RemoveText(3, 2, text) and then AddText(3, 1, text), both with the final box
                // text.
                TextChange change = e.Changes.FirstOrDefault();
                if (change != null)
                {
                    //移除文字
                    if (change.RemovedLength > 0)
                    {
                        _ViewModel.RemoveText(change.Offset, change.RemovedLength, txtFontContent.Text);
                    }
                    //添加文字
                    if (change.AddedLength > 0)
                    {
                        _ViewModel.AddText(change.Offset, change.AddedLength, txtFontContent.Text);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with its stack trace and not rethrown, so typing
                // continues.
                this.m_logger.Log(LogType.Error, ex.StackTrace, ex);
            }
        }

        /// <summary>
        /// 鼠标文本选择发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtFontContent_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // The view model receives the current selection as a start index and a length.
                _ViewModel.SetSelection(txtFontContent.SelectionStart, txtFontContent.SelectionLength);
            }
            catch (Exception ex)
            {
                this.m_logger.Log(LogType.Error, ex.StackTrace, ex);
            }
        }
    }
}
