/*
 * Groups SVG child items on an inner Canvas that follows this item's size. The group's placement
 * is kept as left/top percentages plus a size in the basic units of a text meta-edit converter.
 * Setlocation turns incoming size percentages into that basic size, and UpdateLayoutLocation maps
 * size and position to pixels in the parent DiagramCanvas. OnMoveCompleted and OnSizeCompleted
 * convert a finished drag or resize back into percentages or basic size and then ask every child
 * to refresh; the SizeChanged handler does the same whenever the group's size changes. Skew, SVG
 * id, initial style and retained script are stored and exposed through read-only properties.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using MovieMaker.Bridge;
using MovieMaker.Controls;
using MovieMaker.DependencyInjection;
using MovieMaker.HtmlService;
using MovieMaker.LogFactory.ITF;
using MovieMaker.PropertyEditModule.Primitives.LayoutConverter;

namespace MovieMaker.PropertyEditModule.Components.FontPropertyEdit
{
    public class SvgGroupCanvasItem : CanvasItem
    {
        private ILog _Logger;

        /// <summary>
        /// The basic size is read from the converter in the constructor; Setlocation treats
        /// incoming sizes as percentages of it.
        /// </summary>
        private double basicsWidth;
        public double BasicWidth
        {
            get { return basicsWidth; }
        }

        private double basicsHeight;
        public double BasicHeight
        {
            get { return basicsHeight; }
        }

        /// <summary>
        /// Measured in basic units, not pixels; UpdateLayoutLocation converts it to a display size.
        /// </summary>
        private double svgWidth;
        public double SvgWidth
        {
            get { return svgWidth; }
        }

        private double svgHeight;
        public double SvgHeight
        {
            get { return svgHeight; }
        }

        private double svgTopPercent;
        public double SvgTopPercent
        {
            get { return svgTopPercent; }
        }

        private double svgLeftPercent;
        public double SvgLeftPercent
        {
            get { return svgLeftPercent; }
        }

        private string svgID;
        public string SvgID
        {
            get { return svgID; }
        }

        private string initialStyle;
        public string InitialStyle
        {
            get { return initialStyle; }
        }

        private string retainScript;
        public string RetainScript
        {
            get { return retainScript; }
        }

        private double skewAngleX;
        public double SkewAngleX
        {
            get { return skewAngleX; }
        }
        private double skewAngleY;
        public double SkewAngleY
        {
            get { return skewAngleY; }
        }

        private Canvas canvas;
        public SvgGroupCanvasItem()
        {
            this._Logger = Application.Current.GetService<ILog>();
            this.Editable = false;
            // The converter has to exist before the basic size can be read from it on the next
            // line.
            this._MetaEditRatioConverter = MetaEditFactory.CreateTextMetaEdit();
            var basicSize = _MetaEditRatioConverter.GetBasicSize();
            this.basicsWidth = basicSize.Width;
            this.basicsHeight = basicSize.Height;
            this.canvas = new Canvas();
            this.Content = this.canvas;
            canvas.VerticalAlignment = VerticalAlignment.Stretch;
            canvas.HorizontalAlignment = HorizontalAlignment.Stretch;
            // Binding the inner canvas to this item's Width and Height keeps it the same size as
            // the group, so the children are laid out within the group's own area.
            var widthBinding = new Binding("Width");
            widthBinding.Source = this;
            var heightBinding = new Binding("Height");
            heightBinding.Source = this;
            this.canvas.SetBinding(Canvas.WidthProperty, widthBinding);
            this.canvas.SetBinding(Canvas.HeightProperty, heightBinding);
            // This handler runs for every size change, including the one caused by
            // UpdateLayoutLocation setting Width and Height, so the children follow each layout
            // pass. The logical parent it passes may be null.
            this.SizeChanged += (sender, e) =>
            {
                DiagramCanvas diagramCanvas = this.Parent as DiagramCanvas;
                // Each child is cast to SvgCanvasItem here and in the completion handlers, so only
                // items of that type are expected in the inner canvas.
                foreach (SvgCanvasItem svgCanvasItem in this.canvas.Children)
                {
                    svgCanvasItem.UpdateChildElement(diagramCanvas);
                }
            };
        }

        private IMetaEditConverter _MetaEditRatioConverter;

        /// <summary>
        /// The child is inserted before its UpdateLayoutLocation call, so it already has this
        /// group's canvas as its parent when it lays out.
        /// </summary>
        internal void AddSvgElement(CanvasItem svgCanvasItem)
        {
            this.canvas.Children.Add(svgCanvasItem);
            svgCanvasItem.UpdateLayoutLocation();
        }

        internal void AddSvgElement(IList<CanvasItem> svgCanvasItemList)
        {
            foreach (CanvasItem svgCanvasItem in svgCanvasItemList)
            {
                this.canvas.Children.Add(svgCanvasItem);
                svgCanvasItem.UpdateLayoutLocation();
            }
        }

        internal void Setlocation(double originalWidth, double originalHeight, double topPercent, double leftPercent, double rotate)
        {
            // Width and height arrive as percentages of the basic size. For example, with a basic
            // width of 1280, an originalWidth of 25 gives 25 / 100 * 1280 = 320.
            this.svgWidth = originalWidth / 100 * this.basicsWidth;
            this.svgHeight = originalHeight / 100 * this.basicsHeight;
            this.svgTopPercent = topPercent;
            this.svgLeftPercent = leftPercent;
            this.Rotate = rotate;
        }

        internal void SetSkew(double skewX, double skewY)
        {
            this.skewAngleX = skewX;
            this.skewAngleY = skewY;
            // The base skew transform is changed in place, so the new angles show at once; the
            // fields keep a copy for reading back.
            SkewTransform skewTransform = base.GetSkewTransform();
            skewTransform.AngleX = skewX;
            skewTransform.AngleY = skewY;
        }

        internal void SetIndex(int index)
        {
            Panel.SetZIndex(this, index);
        }

        internal void SetOpacity(double opacity)
        {
            this.SetValue(Canvas.OpacityProperty, opacity);
        }

        public void SetBackground(Brush brush)
        {
            this.SetValue(Control.BackgroundProperty, brush);
        }

        internal void SetSvgID(string value)
        {
            this.svgID = value;
        }

        internal void SetRetainScript(string value)
        {
            this.retainScript = value;
        }

        /// <summary>
        /// Each call replaces the whole style, which always starts with absolute positioning.
        /// </summary>
        internal void SetInitialStyle(string value)
        {
            this.initialStyle = "position: absolute;" + value;
        }

        public override void OnMoveCompleted()
        {
            try
            {
                // A move changes only the position percentages; the basic size is left as it was.
                DiagramCanvas parent = VisualTreeHelper.GetParent(this) as DiagramCanvas;
                if (parent != null)
                {
                    Size baseSize = new Size(parent.Width, parent.Height);
                    Size itemSize = new Size(this.Width, this.Height);
                    Point displayPosition = new Point(Canvas.GetLeft(this), Canvas.GetTop(this));
                    var extendPosition = _MetaEditRatioConverter.ConverterToOffsetPercent(baseSize, itemSize, displayPosition);
                    this.svgLeftPercent = extendPosition.X;
                    this.svgTopPercent = extendPosition.Y;
                }
                // Children are refreshed even without a DiagramCanvas parent, in which case they
                // receive null.
                foreach (SvgCanvasItem svgCanvasItem in this.canvas.Children)
                {
                    svgCanvasItem.UpdateChildElement(parent);
                }
                // If anything above throws, the exception is only logged and base.OnMoveCompleted
                // does not run.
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
                    // Converts the new pixel size back into basic units, the reverse of what
                    // UpdateLayoutLocation does with svgWidth and svgHeight.
                    var realSize = _MetaEditRatioConverter.ConverterToBasicSize(baseSize, itemSize);
                    this.svgWidth = realSize.Width;
                    this.svgHeight = realSize.Height;
                }
                foreach (SvgCanvasItem svgCanvasItem in this.canvas.Children)
                {
                    svgCanvasItem.UpdateChildElement(parent);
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
                    Size realSize = new Size(this.svgWidth, this.svgHeight);
                    Point position = new Point(this.svgLeftPercent, this.svgTopPercent);
                    // Unlike ElementCanvasItem, no scale is passed here; the stored basic size and
                    // percentage position alone decide the rectangle.
                    Rect rect = _MetaEditRatioConverter.ConverterToDisplay(baseSize, realSize, position);
                    Canvas.SetLeft(this, rect.X);
                    Canvas.SetTop(this, rect.Y);
                    // A changed Width or Height raises SizeChanged once layout applies it, and
                    // that handler refreshes the children.
                    this.Width = rect.Width;
                    this.Height = rect.Height;
                }
                base.SetRotate(this.Rotate);
            }
            catch (Exception e)
            {
                _Logger.Log(LogFactory.LogType.Error, e.Message, e);
            }
        }
    }
}
