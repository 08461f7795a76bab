// The host's plug-ins that the example's metadata names: field metadata, formatting, a column header text,
// a column availability check and a column total.
using System;
using System.Collections.Generic;
using System.Globalization;
using Sage.Business.Shared;
using Sage.Data.MetaData;
using Sage.Formatting;
using Sage.Windows.Forms.AOF;
using Sage.Windows.Forms.DataMaintenanceControl;

namespace Example
{
    /// <summary>
    /// Holds a field's default width and an optional format string; HostStringFormatter applies
    /// Format only when the value is IFormattable, and a null Format means plain conversion.
    /// </summary>
    public class DataField : IDataField
    {
        public DataField(int defaultWidth, string format)
        {
            DefaultWidth = defaultWidth;
            Format = format;
        }

        public int DefaultWidth { get; private set; }

        public string Format { get; private set; }
    }

    public class FieldMetaDataLoader : IMetaDataLoader
    {
        /// <summary>
        /// Keys are "Table.Column" and compared ignoring case, so "customer.balance" finds the same
        /// entry as "Customer.Balance".
        /// </summary>
        private readonly Dictionary<string, DataField> _fields = new Dictionary<string, DataField>(StringComparer.OrdinalIgnoreCase)
        {
            { "Customer.Name", new DataField(24, null) },
            { "Customer.City", new DataField(12, null) },
            { "Customer.Balance", new DataField(10, "N2") },
            { "Invoice.InvoiceDate", new DataField(10, "yyyy-MM-dd") },
            { "Invoice.Amount", new DataField(10, "N2") },
        };

        public IDataField GetMetaDataField(string tableDotColumn)
        {
            DataField field;
            // A column with no entry gives null rather than throwing.
            return _fields.TryGetValue(tableDotColumn, out field) ? field : null;
        }
    }

    public class HostStringFormatter : IStringFormatter
    {
        public string GetTokenValue(string token)
        {
            // Only the exact token "RecordName" has a value; any other token, including null,
            // gives null.
            return token == "RecordName" ? "customer" : null;
        }

        public string FormatValue(IDataField field, object value)
        {
            DataField df = field as DataField;
            IFormattable formattable = value as IFormattable;
            // Example: for Customer.Balance (format "N2") and 1234.5m, the result is "1,234.50" in
            // an en-US current culture. A field that is not a DataField, a null Format, or a value
            // such as a string falls through to Convert.ToString, which gives an empty string for
            // null.
            if (df != null && df.Format != null && formattable != null)
            {
                return formattable.ToString(df.Format, CultureInfo.CurrentCulture);
            }
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }

    public class RegionDisplayText : BaseDisplayTextProvider
    {
        protected override string OnDisplayText()
        {
            // The mapping name is lowered with invariant rules, so "Region" becomes "Sales region"
            // whatever the UI culture.
            return "Sales " + ColumnMappingName.ToLowerInvariant();
        }
    }

    /// <summary>The example's user may not see credit limits.</summary>
    public class CreditLimitAvailability : IFieldAvailable
    {
        public string FieldName { private get; set; }

        public string TableName { private get; set; }

        public bool Available()
        {
            // Exact, case-sensitive comparison: only TableName "Customer" with FieldName
            // "CreditLimit" is unavailable; every other pair, including unset names, returns true.
            return !(TableName == "Customer" && FieldName == "CreditLimit");
        }
    }

    public class SumCalculation : GridCalculationBase
    {
        public override object Calculate(IList<object> values)
        {
            // An empty list sums to 0m, and the total is returned boxed as a decimal.
            decimal sum = 0m;
            foreach (object value in values)
            {
                // Strings are parsed in the invariant culture, so "2.5" is read as 2.5 under any
                // UI culture, and null converts to 0. Example: {10, "2.5", null} gives 12.5.
                sum += Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            }
            return sum;
        }
    }
}
