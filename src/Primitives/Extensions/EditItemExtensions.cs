/*
 * Rebuilds a caption's canvas items from the models parsed out of its HTML. ConverterTo sends each
 * model to ConvertToCanvasItem, which picks a CreateCanvasItem overload by the model's kind. Text
 * becomes a FontCanvasItem with its styling and XAML content, and a group becomes an
 * SvgGroupCanvasItem holding its converted children. A drawing becomes an SvgCanvasItem whose
 * Viewbox receives the shapes. Place gives both SVG kinds their ID, geometry and skew, and ToBrush
 * turns the models' colour strings into brushes.
 */
using MovieMaker.Controls;
using MovieMaker.Models.Model.EditDataModel;
using MovieMaker.PropertyEditModule.Components.FontPropertyEdit;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;

namespace MovieMaker.PropertyEditModule.Primitives.Extensions
{
    /// <summary>
    /// Builds canvas items from the models read from a caption's HTML, the inverse of
    /// CanvasItemExtensions.ConverterBy.
    /// </summary>
    static class EditItemExtensions
    {
        /// <summary>
        /// Texts, SVG groups and SVG drawings become their canvas items, in the same order; null
        /// gives null.
        /// </summary>
        public static IEnumerable<CanvasItem> ConverterTo(this IEnumerable<EditItemBase> itemList)
        {
            // Models of any other kind come back null and are filtered out, so the result can be
            // shorter than the input; ToList builds all items here, once, instead of on each
            // enumeration.
            return itemList?.Select(ConvertToCanvasItem).Where(item => item != null).ToList();
        }

        /// <summary>
        /// The type tests run text, then group, then drawing, and the first one that matches
        /// decides the overload; anything else gives null.
        /// </summary>
        private static CanvasItem ConvertToCanvasItem(EditItemBase model)
        {
            if (model is TextModel textModel)
                return CreateCanvasItem(textModel);
            if (model is SvgGroupModel groupModel)
                return CreateCanvasItem(groupModel);
            if (model is SvgItemModel svgModel)
                return CreateCanvasItem(svgModel);
            return null;
        }

        private static CanvasItem CreateCanvasItem(TextModel model)
        {
            var fontItem = new FontCanvasItem();
            fontItem.SetHtmlID(model.ID);
            // Setlocation sets the item's size, which SetTextScale then divides.
            fontItem.Setlocation(model.Width, model.Height, model.Top, model.Left, model.Rotate);
            fontItem.SetTextScale(model.ScaleX, model.ScaleY);
            fontItem.SetInitialStyle(model.InitialStyle);
            // FontSize is nullable: a null size makes the comparison false, so family and size are
            // set together or not at all.
            if (!string.IsNullOrEmpty(model.FontFamily) && model.FontSize > 0)
            {
                fontItem.SetFontFamilyAndFontSize(model.FontFamily, model.FontSize.Value);
            }
            fontItem.SetLineHeight(model.LineHeight);
            fontItem.LoadXaml(model.SectionContent);
            return fontItem;
        }

        private static CanvasItem CreateCanvasItem(SvgGroupModel model)
        {
            var groupItem = Place(new SvgGroupCanvasItem(), model, model.SkewX, model.SkewY);
            // A missing index counts as 0 and a missing opacity as fully opaque, 1.
            groupItem.SetIndex(model.Index ?? 0);
            groupItem.SetOpacity(model.Opacity ?? 1);
            groupItem.SetBackground(ToBrush(model.Background));
            groupItem.SetRetainScript(model.RetainScript);
            groupItem.SetInitialStyle(model.InitialStyle);
            // Children are built and added after the group's own geometry is set. SvgCanvasItem
            // lays itself out in percent of the group's box, and only once the group stands on a
            // DiagramCanvas.
            groupItem.AddSvgElement(model.Children.Select(CreateCanvasItem).ToList());
            return groupItem;
        }

        private static CanvasItem CreateCanvasItem(SvgItemModel model)
        {
            var svgItem = Place(new SvgCanvasItem(), model, model.SkewX, model.SkewY);
            // The drawing's view box "minX minY width height" sets the extent that is scaled.
            var viewBox = (model.ViewBox ?? "0 0 0 0").Split(' ').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            // SetSize gets the negated minimum corner and the maximum corner: "10 20 100 50" gives
            // -10, -20, 110, 70. The numbers must be separated by single spaces and use a dot for
            // decimals, and fewer than four makes the indexing throw.
            svgItem.Viewbox.SetSize(-viewBox[0], -viewBox[1], viewBox[0] + viewBox[2], viewBox[1] + viewBox[3]);
            foreach (var shape in model.Shapes)
            {
                // An empty stroke or fill becomes a null brush.
                var stroke = ToBrush(shape.Stroke);
                var fill = ToBrush(shape.Fill);
                // Kinds are matched case-sensitively, and a shape of any other kind is skipped. An
                // ellipse is passed only its width as its size.
                switch (shape.Kind)
                {
                    case "ellipse":
                        svgItem.Viewbox.CreateEllipse(shape.Left, shape.Top, shape.Width, shape.Pen, stroke, fill);
                        break;
                    case "rect":
                        svgItem.Viewbox.CreateRectangle(shape.Left, shape.Top, shape.Width, shape.Height, shape.Pen, stroke, fill);
                        break;
                    case "path":
                        svgItem.Viewbox.CreatePath(shape.Data, shape.Pen, stroke, fill);
                        break;
                }
            }
            return svgItem;
        }

        /// <summary>
        /// Generic so that each caller gets back its own type, such as SvgCanvasItem with its
        /// Viewbox. A model width of 0.25 of the basic size reaches Setlocation as 25.
        /// </summary>
        private static T Place<T>(T item, EditItemBase model, double skewX, double skewY) where T : SvgGroupCanvasItem
        {
            item.SetSvgID(model.ID);
            // The model keeps the size as a fraction of the basic size, Setlocation takes percent.
            item.Setlocation(model.Width * 100, model.Height * 100, model.Top, model.Left, model.Rotate);
            item.SetSkew(skewX, skewY);
            return item;
        }

        private static Brush ToBrush(string color)
        {
            // BrushConverter reads colour names and hex forms such as "#FF8800"; a string it
            // cannot read makes it throw.
            return string.IsNullOrEmpty(color) ? null : (Brush)new BrushConverter().ConvertFromInvariantString(color);
        }
    }
}
