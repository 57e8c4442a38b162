using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Ioc;
using MovieMaker.Bridge;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.PropertyEditModule;
using MovieMaker.PropertyEditModule.ViewModels;

namespace MovieMaker.Example
{
    /// <summary>
    /// The timeline's items on the left, the preview's edit canvas in the middle, the module's
    /// property panel on the right.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly IPreviewEditOperate _previewEdit = SimpleIoc.Default.GetInstance<IPreviewEditOperate>();
        private readonly List<KeyValuePair<string, ITimeLineItem>> _timeLine = SampleTimeLine.Create();

        public MainWindow()
        {
            InitializeComponent();
            Preview.Child = (UIElement)_previewEdit.PreviewEditElement;
            _previewEdit.SetBounds(640, 360);
            TimeLine.ItemsSource = _timeLine;
            Entry.Instance.ProjectEdited += request => Dispatcher.Invoke(() => SentToHost.Text = "Sent to the host: " + request.Path);
        }

        /// <summary>
        /// The preview shows the overlay items with the picked one selected, then the timeline
        /// tells every module of the selection.
        /// </summary>
        private void TimeLine_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var picked = ((KeyValuePair<string, ITimeLineItem>)TimeLine.SelectedItem).Value;
            var overlayItems = _timeLine.Select(k => k.Value)
                .Where(i => i.TimeLineItemType == TimeLineItemType.TextResoure || i.TimeLineItemType == TimeLineItemType.LocalResoure).ToList();
            Entry.Instance.PreviewEdit.UpdateEditAction(overlayItems, new List<ITimeLineItem> { picked });
            Entry.Instance.CallApi(new RequestEntity
            {
                Path = "ModulesStatus.SelectedPreview",
                Data = new SelectedPreviewEntity { SelectItem = picked }
            });
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            ((PropertyEditVM)PropertyPanel.DataContext).SaveProperty();
            PropertyPanel.Dispose();
            base.OnClosing(e);
        }
    }
}
