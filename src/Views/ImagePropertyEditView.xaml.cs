using System.Windows.Controls;

namespace MovieMaker.PropertyEditModule.Views
{
    /// <summary>
    /// A picture's editors, one tab each.
    /// </summary>
    public partial class ImagePropertyEditView : UserControl
    {
        public ImagePropertyEditView()
        {
            InitializeComponent();
        }
    }
}
