/*
 * Code-behind for the transition property panel; it only builds the XAML content and inherits its
 * DataContext from its parent.
 */
using MovieMaker.PropertyEditModule.ViewModels;
using System.Windows.Controls;

namespace MovieMaker.PropertyEditModule.Views
{
    /// <summary>
    /// TransitionPropertyEditView.xaml 的交互逻辑
    /// </summary>
    public partial class TransitionPropertyEditView : UserControl
    {
        public TransitionPropertyEditView()
        {
            InitializeComponent();
        }
    }
}
