/*
 * Finds the first dotted IPv4 address, each octet 0 to 255, inside a string.
 */
using System.Text.RegularExpressions;

namespace Ru.Mirefen.AirhockeyVR.Networking
{
    public class IpExtracter
    {
        private const string RegExp = @"\b(?:(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\b";

        public static bool Extract(string source, out string result)
        {
            var regex = new Regex(RegExp);
            var m = regex.Match(source);
            if (m.Success)
            {
                result = m.Value;
                return true;
            }
            // On no match the out value is an empty string, never null.
            result = string.Empty;
            return false;
        }
    }
}
