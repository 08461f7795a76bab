// Stand-ins for the host framework's formatting (Sage.Formatting) and field metadata (Sage.Data.MetaData)
// libraries. The interfaces are implemented by the host and handed in through RequiredInformationToInitializeDMC.
using System.Text.RegularExpressions;

namespace Sage.Data.MetaData
{
    /// <summary>The metadata of one field of the host's data.</summary>
    public interface IDataField
    {
        /// <summary>The field's default width in characters.</summary>
        int DefaultWidth { get; }
    }

    public interface IMetaDataLoader
    {
        /// <summary>The field named "table.column", or null when there is none.</summary>
        IDataField GetMetaDataField(string tableDotColumn);
    }
}

namespace Sage.Formatting
{
    public interface IStringFormatter
    {
        /// <summary>The value of a custom token, or null when the token is unknown.</summary>
        string GetTokenValue(string token);

        /// <summary>The display text of a value of the given field.</summary>
        string FormatValue(Sage.Data.MetaData.IDataField field, object value);
    }

    public static class StringFormatHelper
    {
        private static readonly Regex Token = new Regex(@"%([A-Za-z0-9_.]+)%");

        /// <summary>Replaces each custom token (%Name%) by the formatter's value; unknown tokens stay.</summary>
        public static string ReplaceCustomTokens(string text, IStringFormatter formatter)
        {
            if (text == null || formatter == null)
            {
                return text;
            }
            return Token.Replace(text, m => formatter.GetTokenValue(m.Groups[1].Value) ?? m.Value);
        }
    }
}

namespace Sage.Business.Shared
{
    /// <summary>Tells whether a field is available to the user; host plug-ins implement it.</summary>
    public interface IFieldAvailable
    {
        string FieldName { set; }
        string TableName { set; }
        bool Available();
    }
}
