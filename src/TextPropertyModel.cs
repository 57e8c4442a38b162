/*
 * Plain holder for text formatting and content; FontSize is a string while FontLineSpacing is a
 * double, and no value is checked.
 */
using System.Windows;
using System.Windows.Media;


namespace MovieMaker.PropertyEditModule
{
    public class TextPropertyModel
    {
        public string FontFamily { set; get; }

        public string FontSize { set; get; }

        public double FontLineSpacing { set; get; }

        public bool FontIsBold { set; get; }

        public bool FontIsItalic { set; get; }

        public TextAlignment FontAlignment { set; get; }

        public Brush Foreground { set; get; }

        public Brush Background { set; get; }

        public string FontContent { set; get; }
    }
}
