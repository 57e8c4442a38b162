/*
 * Draws simple shapes on a Canvas inside a Viewbox that stretches them to fill its box without
 * keeping the aspect ratio. Every shape gets a stroke thickness of half the pen value; for
 * example, a pen of 4 gives a stroke of 2.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace MovieMaker.PropertyEditModule.Components.FontPropertyEdit
{
    public class SvgViewbox : Viewbox
    {
        private Canvas canvas;

        public SvgViewbox()
        {
            this.Stretch = Stretch.Fill;
            this.HorizontalAlignment = HorizontalAlignment.Left;
            this.VerticalAlignment = VerticalAlignment.Top;
            this.canvas = new Canvas();
            this.Child = this.canvas;
        }

        /// <summary>
        /// A Canvas reports no desired size of its own, so this margin sets the extent that the
        /// Viewbox scales to fill the available space.
        /// </summary>
        internal void SetSize(double left, double top, double right, double bottom)
        {
            this.canvas.Margin = new Thickness(left, top, right, bottom);
        }

        internal void CreateEllipse(double left, double top, double radius, double pen, Brush strokeBrush, Brush fillBrush)
        {
            Ellipse ellipse = new Ellipse();
            Canvas.SetLeft(ellipse, left);
            Canvas.SetTop(ellipse, top);
            // The radius argument is used as both width and height, so it is really the circle's
            // diameter.
            ellipse.Width = radius;
            ellipse.Height = radius;
            ellipse.StrokeThickness = pen / 2D;
            ellipse.Stroke = strokeBrush;
            ellipse.Fill = fillBrush;
            this.canvas.Children.Add(ellipse);
        }

        internal void CreatePath(string data, double pen, Brush strokeBrush, Brush fillBrush)
        {
            Path path = new Path();
            path.Fill = fillBrush;
            // Geometry.Parse reads WPF path markup and throws a FormatException on malformed data.
            path.Data = Geometry.Parse(data);
            path.StrokeThickness = pen / 2D;
            path.Stroke = strokeBrush;
            this.canvas.Children.Add(path);
        }

        internal void CreateRectangle(double left, double top, double width, double height, double pen, Brush strokeBrush, Brush fillBrush)
        {
            Rectangle rectangle = new Rectangle();
            Canvas.SetLeft(rectangle, left);
            Canvas.SetTop(rectangle, top);
            rectangle.Width = width;
            rectangle.Height = height;
            rectangle.StrokeThickness = pen / 2D;
            rectangle.Stroke = strokeBrush;
            rectangle.Fill = fillBrush;
            this.canvas.Children.Add(rectangle);
        }
    }
}
