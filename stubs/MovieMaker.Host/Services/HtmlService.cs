// Stand-in for the host's HtmlService: a caption's HTML files. Each item is a div whose class names
// its model and whose data- attributes hold the model's values; list values are child divs. A
// save keeps what the new items do not say (a template's style, an SVG's shapes) from the file
// it replaces.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MovieMaker.Models.Model.EditDataModel;

namespace MovieMaker.HtmlService
{
    public interface IHtmlToXamlConverter
    {
        IEnumerable<EditItemBase> Converter(string htmlFilePath);
    }

    /// <summary>Reads a caption's HTML, or a material's template, into its items.</summary>
    public class HtmlToXamlConverter : IHtmlToXamlConverter
    {
        public IEnumerable<EditItemBase> Converter(string htmlFilePath)
        {
            return HtmlItemFormat.ReadBody(htmlFilePath).Select(e => (EditItemBase)HtmlItemFormat.Read(e)).ToList();
        }
    }

    public class XamlToHtmlByDocument
    {
        public void SaveHtml(string filePath, string fullscreenFilePath, IEnumerable<EditItemBase> items)
        {
            var previous = File.Exists(filePath) ? HtmlItemFormat.ReadBody(filePath) : new List<XElement>();
            var elements = items.Select(item => Merge(HtmlItemFormat.Write(item), previous)).ToList();
            HtmlItemFormat.WriteFile(filePath, "caption", elements);
            HtmlItemFormat.WriteFile(fullscreenFilePath, "caption fullscreen", elements);
        }

        private static XElement Merge(XElement fresh, List<XElement> previous)
        {
            var old = previous.FirstOrDefault(e => (string)e.Attribute("id") == (string)fresh.Attribute("id")
                && (string)e.Attribute("class") == (string)fresh.Attribute("class"));
            if (old != null)
            {
                fresh.Add(old.Attributes().Where(a => fresh.Attribute(a.Name) == null));
                if (!fresh.HasElements)
                {
                    fresh.Add(old.Elements());
                }
            }
            return fresh;
        }
    }

    internal static class HtmlItemFormat
    {
        public static List<XElement> ReadBody(string path)
        {
            return XDocument.Load(path).Root.Element("body").Elements("div").ToList();
        }

        public static void WriteFile(string path, string bodyClass, IEnumerable<XElement> items)
        {
            var html = new XElement("html",
                new XElement("head", new XElement("meta", new XAttribute("charset", "utf-8"))),
                new XElement("body", new XAttribute("class", bodyClass), items));
            File.WriteAllText(path, html.ToString());
        }

        public static XElement Write(object model)
        {
            var element = new XElement("div", new XAttribute("class", model.GetType().Name));
            foreach (var property in model.GetType().GetProperties())
            {
                var value = property.GetValue(model);
                if (value is IEnumerable list && !(value is string))
                {
                    element.Add(list.Cast<object>().Select(Write));
                }
                else if (value != null)
                {
                    element.SetAttributeValue(AttributeName(property.Name), Convert.ToString(value, CultureInfo.InvariantCulture));
                }
            }
            return element;
        }

        public static object Read(XElement element)
        {
            var type = typeof(EditItemBase).Assembly.GetType(typeof(EditItemBase).Namespace + "." + (string)element.Attribute("class"), true);
            var model = Activator.CreateInstance(type);
            foreach (var property in type.GetProperties())
            {
                if (property.GetValue(model) is IList list)
                {
                    var itemType = property.PropertyType.GetGenericArguments()[0];
                    foreach (var child in element.Elements("div").Where(e => (string)e.Attribute("class") == itemType.Name))
                    {
                        list.Add(Read(child));
                    }
                }
                else if (element.Attribute(AttributeName(property.Name)) is XAttribute attribute)
                {
                    var valueType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    property.SetValue(model, Convert.ChangeType(attribute.Value, valueType, CultureInfo.InvariantCulture));
                }
            }
            return model;
        }

        private static string AttributeName(string propertyName)
        {
            return propertyName == "ID" ? "id" : "data-" + propertyName.ToLowerInvariant();
        }
    }
}
