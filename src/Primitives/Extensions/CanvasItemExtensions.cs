/*
 * Converts canvas items into edit models. ConverterBy walks a sequence, passes each item to
 * ConvertToEditItem, and keeps only the non-null results, so unsupported item types silently drop
 * out. ConvertToEditItem picks one of three private CreateEditItem overloads by runtime type, and
 * each overload copies position, size and rotation into a new model. Text items also carry their
 * scale, line spacing, XAML content and data point. Both SVG variants carry skew angles and a size
 * expressed relative to their basic size.
 */
using MovieMaker.Controls;
using MovieMaker.Models.Model.EditDataModel;
using MovieMaker.PropertyEditModule.Components.FontPropertyEdit;
using System.Collections.Generic;
using System.Windows;

namespace MovieMaker.PropertyEditModule.Primitives.Extensions
{
    static class CanvasItemExtensions
    {
        /// <summary>
        /// The whole input is enumerated eagerly into a list, so later changes to the source
        /// sequence do not affect the result. An empty input gives an empty list.
        /// </summary>
        public static IEnumerable<EditItemBase> ConverterBy(this IEnumerable<CanvasItem> itemList)
        {
            var templist = new List<EditItemBase>();
            foreach (var item in itemList)
            {
                var newItem = item.ConvertToEditItem();
                if (newItem != null)
                    templist.Add(newItem);
            }
            return templist;
        }
        /// <summary>
        /// The type checks run in order and the first match wins. Any other item type, or a null
        /// item, leaves result null.
        /// </summary>
        public static EditItemBase ConvertToEditItem(this CanvasItem canvasItem)
        {
            EditItemBase result = null;
            if (canvasItem is FontCanvasItem)
                result = CreateEditItem(canvasItem as FontCanvasItem);
            else if(canvasItem is SvgCanvasItem)
                result = CreateEditItem(canvasItem as SvgCanvasItem);
            else if (canvasItem is SvgGroupCanvasItem)
                result = CreateEditItem(canvasItem as SvgGroupCanvasItem);
            return result;

        }

        private static EditItemBase CreateEditItem(FontCanvasItem fontItem)
        {
            Point p = fontItem.GetDataPoint();
            Point scale = fontItem.GetTextScale();

            // Left and Top take the item's percentage positions. Width and Height are copied as
            // they are, unlike the SVG models, which divide by the basic size.
            var model = new TextModel();
            model.ID = fontItem.HtmlID;
            model.Left = fontItem.HtmlLeftPercent;
            model.Top = fontItem.HtmlTopPercent;
            model.Width = fontItem.HtmlWidth;
            model.Height = fontItem.HtmlHeight;
            model.Rotate = fontItem.Rotate;
            model.X = p.X;
            model.Y = p.Y;
            model.ScaleX = scale.X;
            model.ScaleY = scale.Y;
            model.LineHeight = fontItem.GetLineSpace();
            model.SectionContent = fontItem.GetXaml();

            return model;
        }
        private static EditItemBase CreateEditItem(SvgCanvasItem svgItem)
        {
            var model = new SvgItemModel();
            model.ID = svgItem.SvgID;
            model.Left = svgItem.SvgLeftPercent;
            model.Top = svgItem.SvgTopPercent;
            // Width and Height become ratios of the current size to the basic size, so an item 300
            // wide with a basic width of 150 stores 2.
            model.Width = svgItem.SvgWidth / svgItem.BasicWidth;
            model.Height = svgItem.SvgHeight / svgItem.BasicHeight;
            model.Rotate = svgItem.Rotate;
            model.SkewX = svgItem.SkewAngleX;
            model.SkewY = svgItem.SkewAngleY;
            return model;
        }

        private static EditItemBase CreateEditItem(SvgGroupCanvasItem svgItem)
        {
            // This uses the same mapping as the single SVG overload but produces a group model.
            var model = new SvgGroupModel();
            model.ID = svgItem.SvgID;
            model.Left = svgItem.SvgLeftPercent;
            model.Top = svgItem.SvgTopPercent;
            model.Width = svgItem.SvgWidth / svgItem.BasicWidth;
            model.Height = svgItem.SvgHeight / svgItem.BasicHeight;
            model.Rotate = svgItem.Rotate;
            model.SkewX = svgItem.SkewAngleX;
            model.SkewY = svgItem.SkewAngleY;
            return model;
        }
    }
}
