using System.Windows.Controls;

namespace MovieMaker.PropertyEditModule.Views
{
    /// <summary>
    /// Transform of an overlay element: rotation, scale and flips.
    /// </summary>
    public partial class ElementsPropertyEditView : UserControl
    {
        public ElementsPropertyEditView()
        {
            InitializeComponent();
        }
    }
}
