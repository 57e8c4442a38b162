/*
 * Code-behind for the speed-edit user control; it only builds the XAML content and inherits its
 * DataContext from its parent.
 */
using MovieMaker.PropertyEditModule.ViewModels.ComponentViewModels;
using System.Windows.Controls;

namespace MovieMaker.PropertyEditModule.Views.ComponentViews
{
    /// <summary>
    /// SpeedEditView.xaml 的交互逻辑
    /// </summary>
    public partial class SpeedEditView : UserControl
    {
        public SpeedEditView()
        {
            InitializeComponent();
        }
    }
}
