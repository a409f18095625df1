// Stand-in for the Nevron Chart for .NET document object model (Nevron.Dom; not served by any
// registry): the numeric value formatter that axis labels and series values are written with.
using System;
using System.Globalization;

namespace Nevron.Dom
{
    public class NNumericValueFormatter
    {
        internal NNumericValueFormatter() { }
        public NNumericValueFormatter(string formatSpecifier) { FormatSpecifier = formatSpecifier; }

        public string FormatSpecifier { get; set; }

        internal string FormatValue(double value) =>
            string.IsNullOrEmpty(FormatSpecifier) ? value.ToString("G6", CultureInfo.CurrentCulture) : value.ToString(FormatSpecifier, CultureInfo.CurrentCulture);
    }
}
