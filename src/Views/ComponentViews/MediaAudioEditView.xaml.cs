using System.Windows.Controls;

namespace MovieMaker.PropertyEditModule.Views.ComponentViews
{
    /// <summary>
    /// Fades and volume of a clip's sound.
    /// </summary>
    public partial class MediaAudioEditView : UserControl
    {
        public MediaAudioEditView()
        {
            InitializeComponent();
        }
    }
}
