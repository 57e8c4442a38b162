/*
 * Code-behind for the basic-edit user control; it only builds the XAML content and inherits its
 * DataContext from its parent.
 */
using MovieMaker.PropertyEditModule.ViewModels.ComponentViewModels;
using System.Windows.Controls;

namespace MovieMaker.PropertyEditModule.Views.ComponentViews
{
    /// <summary>
    /// BasicEditView.xaml 的交互逻辑
    /// </summary>
    public partial class BasicEditView : UserControl
    {
        public BasicEditView()
        {
            InitializeComponent();
        }
    }
}
