/*
 * Holds the shared scaling math for the layout converters: an 800x450 basic frame, a uniform scale
 * taken from canvas width, conversion of on-canvas sizes back into that frame, and four-decimal
 * rounding. Subclasses supply the two abstract position conversions and reuse these helpers.
 */
using System;
using System.Windows;

namespace MovieMaker.PropertyEditModule.Primitives.LayoutConverter
{
    abstract class MetaEditConverterBase : IMetaEditConverter
    {
        /// <summary>
        /// This is the reference frame every scale is measured against. Basic sizes and the text
        /// converter's percentages are relative to it.
        /// </summary>
        protected static readonly double BasicWidth = 800d;
        protected static readonly double BasicHeight = 450d;

        public abstract Point ConverterToOffsetPercent(Size canvasSize, Size metaSize, Point locationPoint);
        public abstract Rect ConverterToDisplay(Size canvasSize, Size metaSize, Point offsetPercentPoint);
        public Size GetBasicSize()
        {
            return new Size(MetaEditConverterBase.BasicWidth, MetaEditConverterBase.BasicHeight);
        }
        /// <summary>
        /// Only the width ratio is used, for both axes, so a 1600x1200 canvas scales by (2,2) and
        /// the extra height does not change the scale.
        /// </summary>
        public Point GetScalePoint(Size canvasSize)
        {
            var result = canvasSize.Width / MetaEditConverterBase.BasicWidth;
            return new Point(result, result);
        }
        /// <summary>
        /// Divides the size in basic-frame units by a source size. On a 1600-wide canvas, a 400x200
        /// element is 200x100 in the basic frame, and against a 100x50 source this gives (2,2).
        /// </summary>
        public Point ConverterToBasicPoint(Size canvasSize, Size metaSize, Size srcMetaSize)
        {
            var basicSize = GetBasicSize(canvasSize, metaSize);

            var tempWidth = basicSize.Width / srcMetaSize.Width;
            var tempHeight = basicSize.Height / srcMetaSize.Height;

            return new Point(this.ConverterRound(tempWidth), this.ConverterRound(tempHeight));
        }
        public Size ConverterToBasicSize(Size canvasSize, Size metaSize)
        {
            var result = GetBasicSize(canvasSize, metaSize);
            return this.ConverterRound(result);
        }
        /// <summary>
        /// Rounds to four decimal places, with ties rounded away from zero rather than by the
        /// default to-even rule of Math.Round.
        /// </summary>
        protected double ConverterRound(double value)
        {
            return Math.Round(value, 4, MidpointRounding.AwayFromZero);
        }
        protected Size ConverterRound(Size size)
        {
            var newWidth = this.ConverterRound(size.Width);
            var newHeight = this.ConverterRound(size.Height);
            return new Size(newWidth, newHeight);
        }
        protected Point ConverterRound(Point point)
        {
            var newX = this.ConverterRound(point.X);
            var newY = this.ConverterRound(point.Y);
            return new Point(newX, newY);
        }
        /// <summary>
        /// Undoes the canvas scale. A zero canvas width makes the scale zero, so this divides by
        /// zero and yields infinite or NaN sizes, because double division does not throw.
        /// </summary>
        protected Size GetBasicSize(Size canvasSize, Size metaSize)
        {
            Point scalePoint = this.GetScalePoint(canvasSize);
            double xScaleIndex = metaSize.Width / scalePoint.X;
            double yScaleIndex = metaSize.Height / scalePoint.Y;

            return new Size(xScaleIndex, yScaleIndex);
        }
    }
}
