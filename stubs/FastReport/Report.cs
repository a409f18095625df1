// Stand-in for the FastReport reporting library (not served by any registry), written from its
// callers in this tree (008_AlvoTo: the BlockadeViewer reports and ReportViewer). A Report loads a
// template (.frx) in this stand-in's plain XML form:
//   <Report>
//     <ReportPage Name="Page1" PaperWidth="210" PaperHeight="297">          (mm; A4 if left out)
//       <TextObject Name="..." Left=".." Top=".." Width=".." Height=".." Text="Label: [Param]"
//                   Font="Arial, 9pt, style=Bold" Visible="true"/>             (Font, Visible optional)
//       <PictureObject Name="..." Left=".." Top=".." Width=".." Height=".."/>
//     </ReportPage>
//   </Report>
// Positions and sizes are pixels at 96 dpi from the page's top-left corner. Show and Export lay
// the pages out (see PreparedPage.cs): every [Name] in a text becomes the value of parameter Name
// (SetParameterValue) or, for [Source.Property.Property...], that property of the current item of
// the data registered as Source (RegisterData); a name without a value gives "". Values are written
// with ToString, or with the text object's CustomFormat when it has one and the value is
// formattable. Bracketed text that is not a name, such as "[0-∞]", stays as it is.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using FastReport.Export.Pdf;
using FastReport.Format;
using FastReport.Preview;

namespace FastReport
{
    public class Report : Component
    {
        private static readonly Regex Placeholder = new Regex(@"\[([A-Za-z_]\w*(?:\.[A-Za-z_]\w*)*)\]");

        private readonly List<TemplatePage> _pages = new List<TemplatePage>();
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private readonly Dictionary<string, BindingSource> _data = new Dictionary<string, BindingSource>();

        public PreviewControl Preview { get; set; }

        public void Load(string fileName)
        {
            XElement root;
            using (var stream = File.OpenRead(fileName))
                root = XDocument.Load(stream).Root;
            _pages.Clear();
            foreach (var page in root.Elements("ReportPage"))
                _pages.Add(TemplatePage.Read(page));
        }

        public void RegisterData(BindingSource data, string name)
        {
            _data[name] = data;
        }

        public void SetParameterValue(string name, object value)
        {
            _parameters[name] = value;
        }

        public ReportComponent FindObject(string name)
        {
            return _pages.SelectMany(page => page.Components).FirstOrDefault(component => component.Name == name);
        }

        /// <summary>
        /// Lays the report out and hands the pages to Preview; without one, shows them in a plain
        /// preview window until it is closed.
        /// </summary>
        public void Show()
        {
            var pages = Prepare();
            if (Preview != null)
            {
                Preview.ShowPages(this, pages);
                return;
            }
            using (var form = new Form { Text = "Report Preview", WindowState = FormWindowState.Maximized })
            {
                var preview = new PreviewControl { Dock = DockStyle.Fill, AutoScroll = true };
                form.Controls.Add(preview);
                preview.ShowPages(this, pages);
                form.ShowDialog();
            }
        }

        public void Export(PDFExport export, string fileName)
        {
            export.Write(Prepare(), fileName);
        }

        private List<PreparedPage> Prepare()
        {
            return _pages.Select(page => PreparedPage.Layout(page, text => Fill(text))).ToList();
        }

        private string Fill(TextObject text)
        {
            return Placeholder.Replace(text.Text ?? "", match =>
            {
                var value = Resolve(match.Groups[1].Value);
                if (value == null)
                    return "";
                if (text.Format != null && value is IFormattable formattable)
                    return formattable.ToString(text.Format.Format, CultureInfo.CurrentCulture);
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            });
        }

        private object Resolve(string name)
        {
            if (_parameters.TryGetValue(name, out var value))
                return value;
            var parts = name.Split('.');
            if (parts.Length < 2 || !_data.TryGetValue(parts[0], out var source))
                return null;
            object item = source.Current;
            for (var i = 1; i < parts.Length && item != null; i++)
            {
                var type = item.GetType();
                var property = type.GetProperty(parts[i]);
                var field = property == null ? type.GetField(parts[i]) : null;
                item = property != null ? property.GetValue(item, null) : field?.GetValue(item);
            }
            return item;
        }
    }

    /// <summary>An object placed on a template page.</summary>
    public abstract class ReportComponent
    {
        internal string Name { get; set; }
        internal float Left { get; set; }
        internal float Top { get; set; }
        internal float Width { get; set; }
        internal float Height { get; set; }

        public bool Visible { get; set; } = true;
    }

    public class TextObject : ReportComponent
    {
        public string Text { get; set; } = "";

        public CustomFormat Format { get; set; }

        internal string FontFamily { get; set; } = "Arial";
        internal float FontSize { get; set; } = 10f;
        internal bool FontBold { get; set; }
    }

    public class PictureObject : ReportComponent
    {
        public System.Drawing.Image Image { get; set; }
    }

    [Flags]
    public enum PreviewButtons
    {
        Print = 1,
        Save = 2,
        Zoom = 4,
        Navigation = 8,
        Close = 16
    }
}

namespace FastReport.Format
{
    /// <summary>A .NET format string applied to the value of a text object.</summary>
    public class CustomFormat
    {
        public string Format { get; set; }
    }
}
