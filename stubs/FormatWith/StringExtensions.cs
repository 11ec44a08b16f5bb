// Replacement for the FormatWith library (not served here): puts an object's property values in
// place of the {name} tokens of a string. A token with no such property throws, as the library's
// default (MissingKeyBehaviour.ThrowException) does.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace FormatWith
{
    public static class StringExtensions
    {
        public static string FormatWith(this string formatString, object replacementObject) =>
            Regex.Replace(formatString, @"\{(\w+)\}", m =>
            {
                var property = replacementObject.GetType().GetProperty(m.Groups[1].Value);
                if (property == null) throw new KeyNotFoundException("The parameter \"" + m.Groups[1].Value + "\" was not present in the lookup dictionary");
                return property.GetValue(replacementObject)?.ToString() ?? "";
            });
    }
}
