/*
 * Builds the XAML content of the empty property panel and exposes its view model through a
 * read-only property backed by a private field.
 */
using MovieMaker.PropertyEditModule.ViewModels;
using System.Windows.Controls;

namespace MovieMaker.PropertyEditModule.Views
{
    /// <summary>
    /// EmptyPropertyEditView.xaml 的交互逻辑
    /// </summary>
    public partial class EmptyPropertyEditView : UserControl
    {
        private EmptyPropertyEditVM _ViewModel;

        internal EmptyPropertyEditVM ViewModel => _ViewModel;

        public EmptyPropertyEditView()
        {
            InitializeComponent();
        }
    }
}
