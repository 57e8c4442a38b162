using System.Windows.Controls;

namespace MovieMaker.PropertyEditModule.Views
{
    /// <summary>
    /// A music clip's fades and volume, shown by the same controls as a clip's audio.
    /// </summary>
    public partial class MusicPropertyEditView : UserControl
    {
        public MusicPropertyEditView()
        {
            InitializeComponent();
        }
    }
}
