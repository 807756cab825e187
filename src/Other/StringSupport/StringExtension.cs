/*
 * Strips every plain space from a string; tabs and other whitespace remain.
 */
namespace Other.StringSupport
{
	public static class StringExtension
    {

        public static string RemoveSpace(this string value)
        {
            return value.Replace(" ", string.Empty);
        }
    }
}
