/*
 * Converts element positions between the canvas and a center-based offset.
 * ConverterToOffsetPercent stores how far an element's center sits from the canvas center, as a
 * fraction of canvas size. ConverterToDisplay turns such a fraction back into a scaled rectangle.
 */
using System.Windows;

namespace MovieMaker.PropertyEditModule.Primitives.LayoutConverter
{
    class ElementEditConverter : MetaEditConverterBase
    {
        //meta
        public override Point ConverterToOffsetPercent(Size canvasSize, Size metaSize, Point locationPoint)
        {
            // Example on an 800x450 canvas: a 200x100 element at (500,175) has center (600,225),
            // giving offsets 200 and 0 and a stored point of (0.25, 0). The values are fractions,
            // not percentages, rounded to four decimals.
            Point pointCenter = new Point(locationPoint.X + metaSize.Width / 2, locationPoint.Y + metaSize.Height / 2);
            double x = pointCenter.X - (canvasSize.Width / 2);
            double y = pointCenter.Y - (canvasSize.Height / 2);

            var xValue = this.ConverterRound(x / canvasSize.Width);
            var yValue = this.ConverterRound(y / canvasSize.Height);

            return new Point(xValue, yValue);
        }

        //display
        public override Rect ConverterToDisplay(Size canvasSize, Size metaSize, Point offsetPercentPoint)
        {
            Point scalePoint = GetScalePoint(canvasSize);
            // The element size is scaled by canvas width over 800 on both axes, then centered and
            // shifted by the offset. On a 1600x900 canvas, a 200x100 element at offset (0.25,0)
            // becomes a 400x200 rect at (1000,350).
            double metaWidth = metaSize.Width * scalePoint.X;
            double metaHeight = metaSize.Height * scalePoint.Y;
            var tempx = offsetPercentPoint.X * canvasSize.Width;
            var tempy = offsetPercentPoint.Y * canvasSize.Height;
            double x = (canvasSize.Width - metaWidth) / 2 + tempx;
            double y = (canvasSize.Height - metaHeight) / 2 + tempy;
            return new Rect(x, y, metaWidth, metaHeight);
        }
    }
}
