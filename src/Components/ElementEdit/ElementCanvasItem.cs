/*
 * Shows an image as a canvas item and keeps its placement as converter offsets, scale, rotation
 * and flip flags rather than pixels. Setlocation only stores those values. UpdateLayoutLocation
 * turns them into a pixel size and a Canvas.Left/Top inside the parent DiagramCanvas, using the
 * current project's aspect ratio to derive _elementSize. When a drag or resize ends,
 * OnMoveCompleted and OnSizeCompleted convert the pixel state back into the stored offset and
 * scale. OnSizeCompleted measures against the _elementSize left by the last UpdateLayoutLocation,
 * so a layout pass has to run before any resize completes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MovieMaker.Common.Utls;
using MovieMaker.Controls;
using MovieMaker.DependencyInjection;
using MovieMaker.Infrastructure.Interfaces;
using MovieMaker.LogFactory.ITF;
using MovieMaker.RatioService;

namespace MovieMaker.PropertyEditModule.Components.ElementEdit
{
    public class ElementCanvasItem : CanvasItem
    {
        private ILog _Logger;

        /// <summary>
        /// This is an offset in the units that ConverterToOffsetPercent returns, not in pixels;
        /// UpdateLayoutLocation passes it through ConverterToDisplay to get the on-screen position.
        /// </summary>
        private double transformX;
        public double TransformX
        {
            get { return transformX; }
            set { transformX = value; }
        }

        private double transformY;
        public double TransformY
        {
            get { return transformY; }
            set { transformY = value; }
        }

        /// <summary>
        /// Starts at 1, the neutral scale, until Setlocation or a completed resize replaces it.
        /// </summary>
        private double scaleX = 1;
        public double ScaleX
        {
            get { return scaleX; }
            set { scaleX = value; }
        }

        private double scaleY = 1;
        public double ScaleY
        {
            get { return scaleY; }
            set { scaleY = value; }
        }

        private bool flip_H;
        public bool Flip_H
        {
            get { return flip_H; }
            set { flip_H = value; }
        }

        private bool flip_V;
        public bool Flip_V
        {
            get { return flip_V; }
            set { flip_V = value; }
        }

        /// <summary>
        /// Created once and placed in the image's transform group by SetElement, so
        /// UpdateLayoutLocation can flip the image by setting ScaleX or ScaleY to -1 without
        /// rebuilding the content.
        /// </summary>
        private ScaleTransform scaleTransform;

        private IElementConverter _elementConverter;
        private IProjectManager _projectManager;

        /// <summary>
        /// The source size given to Setlocation; combined with the project aspect ratio, it yields
        /// _basicScale on each layout pass.
        /// </summary>
        private Size _originalSize;
        /// <summary>
        /// The element's size in canvas pixels at scale 1: the canvas size times _basicScale. For
        /// example, an 800x450 canvas with a basic scale of (0.5, 0.2) gives 400x90.
        /// </summary>
        private Size _elementSize;
        private Point _basicScale;

        public ElementCanvasItem()
        {
            // Services are resolved from Application.Current, so the item can only be built while
            // the application is running.
            this._Logger = Application.Current.GetService<ILog>();
            this.Editable = false;
            this.scaleTransform = new ScaleTransform(1, 1);

            this._elementConverter = Application.Current.GetService<IElementConverter>();
            this._projectManager = Application.Current.GetService<IProjectManager>();
        }

        internal void SetElement(string imagePath)
        {
            ImageSource imageSource = ImageSourceUtil.GetImageSource(imagePath);
            Image image = new Image()
            {
                Source = imageSource,
                Stretch = Stretch.Uniform
            };
            TransformGroup transform = new TransformGroup();
            transform.Children.Add(scaleTransform);
            image.RenderTransform = transform;
            // The centre origin makes a -1 flip mirror the image in place instead of moving it out
            // of the item's bounds.
            image.RenderTransformOrigin = new Point(0.5, 0.5);
            this.Content = image;
        }

        /// <summary>
        /// Only stores values; nothing on screen changes until UpdateLayoutLocation runs.
        /// </summary>
        internal void Setlocation(double originalWidth, double originalHeight, double scaleX, double scaleY, double transformX, double transformY, double rotate, bool flipH, bool flipV)
        {
            this._originalSize = new Size(originalWidth, originalHeight);
            this.scaleX = scaleX;
            this.scaleY = scaleY;
            this.transformX = transformX;
            this.transformY = transformY;
            this.Rotate = rotate;
            Flip_H = flipH;
            Flip_V = flipV;
        }

        internal void SetOpacity(double opacity)
        {
            this.SetValue(Canvas.OpacityProperty, opacity);
        }

        public override void OnMoveCompleted()
        {
            try
            {
                // The visual parent is used here, while UpdateLayoutLocation reads the logical
                // Parent.
                DiagramCanvas parent = VisualTreeHelper.GetParent(this) as DiagramCanvas;
                Size baseSize = new Size(parent.Width, parent.Height);
                Size itemSize = new Size(this.Width, this.Height);
                Point displayPosition = new Point(Canvas.GetLeft(this), Canvas.GetTop(this));
                var extendPosition = this._elementConverter.ConverterToOffsetPercent(baseSize,
                    itemSize,
                    displayPosition);
                // The stored offset now matches the dropped position. If the conversion throws,
                // the exception is only logged and base.OnMoveCompleted does not run.
                this.transformX = extendPosition.X;
                this.transformY = extendPosition.Y;
                base.OnMoveCompleted();
            }
            catch (Exception e)
            {
                _Logger.Log(LogFactory.LogType.Error, e.Message, e);
            }
        }

        public override void OnSizeCompleted()
        {
            try
            {
                DiagramCanvas parent = VisualTreeHelper.GetParent(this) as DiagramCanvas;
                if (parent != null)
                {
                    Size baseSize = new Size(parent.Width, parent.Height);
                    Size itemSize = new Size(this.Width, this.Height);

                    // Only the scale changes on a resize; transformX and transformY keep the
                    // values from the last move.
                    var elementScale = this._elementConverter.CalcElementScaleXY(itemSize, this._elementSize);

                    this.scaleX = elementScale.X;
                    this.scaleY = elementScale.Y;
                }
                base.OnSizeCompleted();
            }
            catch (Exception e)
            {
                _Logger.Log(LogFactory.LogType.Error, e.Message, e);
            }
        }

        public override void UpdateLayoutLocation()
        {
            try
            {
                DiagramCanvas parent = this.Parent as DiagramCanvas;
                if (parent != null)
                {
                    Size baseSize = new Size(parent.Width, parent.Height);

                    //计算和基准尺寸比例
                    var aspectRatio = this._projectManager?.CurrentProject.AspectRatio;
                    // The aspect ratio is read from the current project on every pass, so a change
                    // to it takes effect the next time layout runs.
                    this._basicScale = this._elementConverter.CalcAnimationUIBasicScale(this._originalSize, new Size(aspectRatio.RatioX, aspectRatio.RatioY));
                    this._elementSize = new Size(baseSize.Width * this._basicScale.X, baseSize.Height * this._basicScale.Y);
                    Point basePosition = new Point(this.transformX, this.transformY);
                    // The stored offset and scale become a pixel rectangle, and its size and
                    // origin are written back to the item and its Canvas attachment.
                    Rect rect = this._elementConverter.ConverterToDisplay(baseSize, this._elementSize, basePosition, new Point(this.scaleX, this.scaleY));
                    this.Width = rect.Width;
                    this.Height = rect.Height;
                    Canvas.SetLeft(this, rect.X);
                    Canvas.SetTop(this, rect.Y);
                    // The flip is reapplied from the stored flags on every pass, overwriting
                    // whatever the transform held before.
                    scaleTransform.ScaleX = this.flip_H ? -1 : 1;
                    scaleTransform.ScaleY = this.flip_V ? -1 : 1;
                }
                // Rotation is applied even when there is no DiagramCanvas parent and the size and
                // position step is skipped.
                base.SetRotate(this.Rotate);
            }
            catch (Exception e)
            {
                _Logger.Log(LogFactory.LogType.Error, e.Message, e);
            }
        }

        public override bool SupportGeometricScaling()
        {
            return true;
        }
    }
}
