// Stand-in for the host's edit controls (MovieMaker.Controls.CanvasItem): an item on the preview's
// edit canvas. A drag moves it, a drag with Ctrl held resizes it (an item that scales geometrically,
// about its centre); each then reports completion.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MovieMaker.Controls
{
    public class CanvasItem : ContentControl, IDisposable
    {
        public static readonly DependencyProperty EditableProperty =
            DependencyProperty.Register(nameof(Editable), typeof(bool), typeof(CanvasItem), new PropertyMetadata(true));

        private readonly SkewTransform _skewTransform = new SkewTransform();
        private readonly RotateTransform _rotateTransform = new RotateTransform();
        private Point _dragStart;
        private Rect _startBounds;
        private bool _resizing;
        private bool _selected;

        public event EventHandler ChangedCompleted;

        public CanvasItem()
        {
            // The item's parts inherit it as their DataContext, so a hit on any part finds the item.
            DataContext = this;
            BorderThickness = new Thickness(2);
            BorderBrush = Brushes.Transparent;
            RenderTransformOrigin = new Point(0.5, 0.5);
            RenderTransform = new TransformGroup { Children = { _skewTransform, _rotateTransform } };

            var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            presenter.SetValue(IsHitTestVisibleProperty, new TemplateBindingExtension(EditableProperty));
            var box = new FrameworkElementFactory(typeof(Viewbox), "PART_ContentBox");
            box.SetValue(Viewbox.StretchProperty, Stretch.Fill);
            box.AppendChild(presenter);
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            border.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(BorderBrushProperty));
            border.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(BorderThicknessProperty));
            border.AppendChild(box);
            Template = new ControlTemplate(typeof(CanvasItem)) { VisualTree = border };
        }

        /// <summary>Whether the content takes the mouse (a text box) rather than the item's drag.</summary>
        public bool Editable
        {
            get { return (bool)GetValue(EditableProperty); }
            set { SetValue(EditableProperty, value); }
        }

        /// <summary>Degrees, about the item's centre.</summary>
        public double Rotate { get; set; }

        public bool Selected
        {
            get { return _selected; }
            internal set
            {
                _selected = value;
                BorderBrush = value ? Brushes.DodgerBlue : Brushes.Transparent;
            }
        }

        /// <summary>The box that scales the content to the item's size.</summary>
        public FrameworkElement ContentBox
        {
            get
            {
                ApplyTemplate();
                return GetTemplateChild("PART_ContentBox") as FrameworkElement;
            }
        }

        public Point GetDataPoint()
        {
            return new Point(Canvas.GetLeft(this), Canvas.GetTop(this));
        }

        public void SetRotate(double angle)
        {
            Rotate = angle;
            _rotateTransform.Angle = angle;
        }

        protected SkewTransform GetSkewTransform()
        {
            return _skewTransform;
        }

        /// <summary>Grows the width by delta along the item's own axis, its rotated left edge staying in place.</summary>
        public void SetWidthWithRotate(double delta)
        {
            double angle = Rotate * Math.PI / 180;
            Resize(delta, 0, delta / 2 * (Math.Cos(angle) - 1), delta / 2 * Math.Sin(angle));
        }

        /// <summary>Grows the height by delta along the item's own axis, its rotated top edge staying in place.</summary>
        public void SetHeightWithRotate(double delta)
        {
            double angle = Rotate * Math.PI / 180;
            Resize(0, delta, -delta / 2 * Math.Sin(angle), delta / 2 * (Math.Cos(angle) - 1));
        }

        private void Resize(double width, double height, double left, double top)
        {
            Width += width;
            Height += height;
            Canvas.SetLeft(this, Canvas.GetLeft(this) + left);
            Canvas.SetTop(this, Canvas.GetTop(this) + top);
        }

        /// <summary>Places the item from its stored layout; the base only turns it.</summary>
        public virtual void UpdateLayoutLocation()
        {
            SetRotate(Rotate);
        }

        public virtual void OnMoveCompleted()
        {
            UpdateCompleted();
        }

        public virtual void OnSizeCompleted()
        {
            UpdateCompleted();
        }

        /// <summary>Whether a resize keeps the item's proportions and its centre.</summary>
        public virtual bool SupportGeometricScaling()
        {
            return false;
        }

        protected void UpdateCompleted()
        {
            ChangedCompleted?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (Parent is Canvas canvas && CaptureMouse())
            {
                _dragStart = e.GetPosition(canvas);
                _startBounds = new Rect(Canvas.GetLeft(this), Canvas.GetTop(this), ActualWidth, ActualHeight);
                _resizing = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
                e.Handled = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!IsMouseCaptured)
            {
                return;
            }
            Vector delta = e.GetPosition((IInputElement)Parent) - _dragStart;
            if (_resizing)
            {
                Width = Math.Max(1, _startBounds.Width + delta.X);
                Height = SupportGeometricScaling() ? Width * _startBounds.Height / _startBounds.Width : Math.Max(1, _startBounds.Height + delta.Y);
                if (SupportGeometricScaling())
                {
                    Canvas.SetLeft(this, _startBounds.X + (_startBounds.Width - Width) / 2);
                    Canvas.SetTop(this, _startBounds.Y + (_startBounds.Height - Height) / 2);
                }
            }
            else
            {
                Canvas.SetLeft(this, _startBounds.X + delta.X);
                Canvas.SetTop(this, _startBounds.Y + delta.Y);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (!IsMouseCaptured)
            {
                return;
            }
            ReleaseMouseCapture();
            if (e.GetPosition((IInputElement)Parent) != _dragStart)
            {
                if (_resizing)
                {
                    OnSizeCompleted();
                }
                else
                {
                    OnMoveCompleted();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ChangedCompleted = null;
                Content = null;
            }
        }
    }
}
