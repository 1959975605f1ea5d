/*
 * Turns marker sequences inside one string into real line breaks. Null or empty input gives an
 * empty string.
 */
using System.Text;

namespace Lorderix
{
    public static class StringExtentions
    {
        public static string SlashToNewLine(this string arg)
        {
            if (string.IsNullOrEmpty(arg)) return string.Empty;
            // Every piece except the last gets Environment.NewLine appended, so "a/b/" becomes
            // "a", newline, "b", newline, with nothing added after the empty final piece.
            var tmpSplit = arg.Split('/');
            var builder = new StringBuilder();
            for (var i = 0; i < tmpSplit.Length; i++)
            {
                if (i < tmpSplit.Length - 1)
                {
                    builder.AppendLine(tmpSplit[i]);
                }
                else
                {
                    builder.Append(tmpSplit[i]);
                }
            }
            return builder.ToString();
        }

        public static string SanitizedNewLineToNewLine(this string arg)
        {
            if (string.IsNullOrEmpty(arg)) return string.Empty;
			// The verbatim @"\n" is the two characters backslash and n, not a newline. Text
			// holding escaped breaks typed literally, such as x\ny, therefore becomes two lines.
			var tmpSplit = arg.Split(new []{@"\n"}, System.StringSplitOptions.None);
            var builder = new StringBuilder();
            for (var i = 0; i < tmpSplit.Length; i++)
            {
                if (i < tmpSplit.Length - 1)
                {
                    builder.AppendLine(tmpSplit[i]);
                }
                else
                {
                    builder.Append(tmpSplit[i]);
                }
            }
            return builder.ToString();
        }
    }
}
