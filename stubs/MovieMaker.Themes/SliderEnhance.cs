// Stand-in for the host's MovieMaker.Themes assembly: its enhanced slider, here a plain Slider.
using System.Windows.Controls;

namespace MovieMaker.Themes
{
    public class SliderEnhance : Slider
    {
    }
}
