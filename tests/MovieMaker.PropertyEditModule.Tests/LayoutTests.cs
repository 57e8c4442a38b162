using System.Windows;
using MovieMaker.PropertyEditModule.Components.Common;
using MovieMaker.PropertyEditModule.Primitives.LayoutConverter;
using Xunit;

namespace MovieMaker.PropertyEditModule.Tests
{
    /// <summary>
    /// The caption's layout on the preview: stored in percent and basic size, shown at any canvas
    /// size; and its text's lines, as the panel's text box counts them.
    /// </summary>
    public class LayoutTests
    {
        private readonly IMetaEditConverter _converter = MetaEditFactory.CreateTextMetaEdit();

        [Fact]
        public void ARectangleStoredAtOneCanvasSizeIsShownInPlaceAtAnother()
        {
            var canvas = new Size(640, 360);
            var shown = new Rect(100, 50, 200, 80);

            var percent = _converter.ConverterToOffsetPercent(canvas, shown.Size, shown.Location);
            var basicSize = _converter.ConverterToBasicSize(canvas, shown.Size);

            AssertRect(shown, _converter.ConverterToDisplay(canvas, basicSize, percent));
            // Doubling the canvas from 640x360 to 1280x720 doubles every edge: (100, 50, 200, 80)
            // becomes (200, 100, 400, 160).
            AssertRect(new Rect(200, 100, 400, 160), _converter.ConverterToDisplay(new Size(1280, 720), basicSize, percent));
        }

        [Fact]
        public void TheBasicSizeIsTheShownSizeOverTheWidthScaleRoundedToFourPlaces()
        {
            var basicSize = _converter.ConverterToBasicSize(new Size(640, 480), new Size(100, 100 / 3d));

            // The scale here is 100 / 125 = 0.8, so 33.3333... / 0.8 = 41.66666..., kept as
            // 41.6667.
            Assert.Equal(new Size(125, 41.6667), basicSize);
        }

        [Fact]
        public void ACharacterOffsetGivesItsLineAndALineItsFirstOffset()
        {
            var text = "ab\r\ncd\r\n";

            // Offset 3 is the first line's \n, so a line break belongs to the line it ends.
            Assert.Equal(0, text.GetLineIndexFromCharacterIndex(3));
            Assert.Equal(1, text.GetLineIndexFromCharacterIndex(5));
            // The end of text after a trailing break is on an empty third line, index 2.
            Assert.Equal(2, text.GetLineIndexFromCharacterIndex(text.Length));
            Assert.Equal(4, text.GetCharacterIndexFromLineIndex(1));
            Assert.Throws<System.ArgumentOutOfRangeException>(() => text.GetCharacterIndexFromLineIndex(3));
        }

        private static void AssertRect(Rect expected, Rect actual)
        {
            Assert.Equal(expected.X, actual.X, 3);
            Assert.Equal(expected.Y, actual.Y, 3);
            Assert.Equal(expected.Width, actual.Width, 3);
            Assert.Equal(expected.Height, actual.Height, 3);
        }
    }
}
