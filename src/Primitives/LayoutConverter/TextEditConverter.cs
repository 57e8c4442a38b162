/*
 * Converts text positions between a canvas rectangle and a top-left percentage of the 800x450
 * basic frame. Both directions go through the element's center, so the center keeps its relative
 * place when the canvas is resized. The size is scaled uniformly by canvas width.
 */
using System;
using System.Windows;

namespace MovieMaker.PropertyEditModule.Primitives.LayoutConverter
{
    class TextEditConverter : MetaEditConverterBase
    {
        //meta
        public override Point ConverterToOffsetPercent(Size canvasSize, Size metaSize, Point locationPoint)
        {
            #region Convert To Part Value
            // Example: on a 1600x900 canvas, a 400x200 element at (600,350) has center (800,450).
            // That is half of each side, which maps to (400,225) in the basic frame.
            Point pointCenter = new Point(locationPoint.X + metaSize.Width / 2, locationPoint.Y + metaSize.Height / 2);
            double x = pointCenter.X / canvasSize.Width;
            double y = pointCenter.Y / canvasSize.Height;

            double xValue = x * MetaEditConverterBase.BasicWidth;
            double yValue = y * MetaEditConverterBase.BasicHeight;
            #endregion

            #region Get TopLeft point by Center point
            Point scalePoint = GetScalePoint(canvasSize);
            // Half the element size is taken back into basic units by dividing by the scale. Here
            // 200/2/2 = 100 and 100/2/2 = 50, giving top-left (300,175).
            double xIndex = xValue - metaSize.Width / scalePoint.X / 2;
            double yIndex = yValue - metaSize.Height / scalePoint.Y / 2;
            #endregion

            // The result is in percent of the basic frame, from 0 to 100, unlike the fractions the
            // element converter returns. The example gives 37.5 and 38.8889.
            double leftPercent = xIndex / MetaEditConverterBase.BasicWidth * 100;
            double topPercent = yIndex / MetaEditConverterBase.BasicHeight * 100;

            var newX = this.ConverterRound(leftPercent);
            var newY = this.ConverterRound(topPercent);

            return new Point(newX, newY);
        }

        //display
        public override Rect ConverterToDisplay(Size canvasSize, Size metaSize, Point offsetPercentPoint)
        {
            #region Convert To Part Value
            Point scalePoint = GetScalePoint(canvasSize);
            double x = MetaEditConverterBase.BasicWidth * offsetPercentPoint.X / 100;
            double y = MetaEditConverterBase.BasicHeight * offsetPercentPoint.Y / 100;

            #endregion

            #region Get Center point by TopLeft point
            // Here metaSize is treated as basic-frame units and added unscaled, whereas below it
            // is multiplied by the scale. With a 200x100 size and the values above, the center
            // (400,225) maps back to (800,450) on a 1600x900 canvas, and the rect is 400x200 at
            // (600,350).
            double xValue = x + metaSize.Width / 2;
            double yValue = y + metaSize.Height / 2;
            #endregion

            #region Get Target Part Value
            double xPart = xValue / MetaEditConverterBase.BasicWidth;
            double yPart = yValue / MetaEditConverterBase.BasicHeight;

            double centerX = xPart * canvasSize.Width;
            double centerY = yPart * canvasSize.Height;
            #endregion

            #region Get Target display TopLeft
            double metaWidth = metaSize.Width * scalePoint.X;
            double metaHeight = metaSize.Height * scalePoint.Y;

            double left = centerX - metaWidth / 2;
            double top = centerY - metaHeight / 2;
            #endregion

            return new Rect(left, top, metaWidth, metaHeight);
        }
    }
}
