using System.Windows.Controls;

namespace MovieMaker.PropertyEditModule.Views
{
    /// <summary>
    /// A video clip's editors, one tab each.
    /// </summary>
    public partial class VideoPropertyEditView : UserControl
    {
        public VideoPropertyEditView()
        {
            InitializeComponent();
        }
    }
}
