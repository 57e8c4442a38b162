using System.Windows.Controls;
using MovieMaker.Controls;

namespace MovieMaker.PropertyEditModule.Components.FontPropertyEdit
{
    /// <summary>
    /// One SVG drawing of a caption, drawn by an SvgViewbox. It keeps its geometry as a group
    /// does; inside an SvgGroupCanvasItem its position is in percent and its size the same
    /// fraction of the group's box, so it follows the group.
    /// </summary>
    public class SvgCanvasItem : SvgGroupCanvasItem
    {
        /// <summary>
        /// The drawing's shapes are added here.
        /// </summary>
        internal SvgViewbox Viewbox { get; }

        public SvgCanvasItem()
        {
            this.Viewbox = new SvgViewbox();
            this.Content = this.Viewbox;
        }

        /// <summary>
        /// Called by the group when it moved or changed size. Until the group stands on a
        /// DiagramCanvas its box has no size, and nothing is laid out.
        /// </summary>
        internal void UpdateChildElement(DiagramCanvas parent)
        {
            if (parent != null)
            {
                this.UpdateLayoutLocation();
            }
        }

        /// <summary>
        /// In a group's box the drawing is placed here; on a DiagramCanvas the group's layout
        /// places it. Either way it is turned by its rotation.
        /// </summary>
        public override void UpdateLayoutLocation()
        {
            if (this.Parent is Canvas groupBox && !(groupBox is DiagramCanvas))
            {
                Canvas.SetLeft(this, this.SvgLeftPercent / 100 * groupBox.Width);
                Canvas.SetTop(this, this.SvgTopPercent / 100 * groupBox.Height);
                this.Width = this.SvgWidth / this.BasicWidth * groupBox.Width;
                this.Height = this.SvgHeight / this.BasicHeight * groupBox.Height;
            }
            base.UpdateLayoutLocation();
        }
    }
}
