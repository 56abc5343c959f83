// Stand-in for the "Arabic Support for Unity" package's ArabicFixer: a plain stand-in written from the game's calls; digits only, no letter shaping.
namespace ArabicSupport
{
    public static class ArabicFixer
    {
        public static string Fix(string str)
        {
            if (str == null) return null;
            char[] chars = str.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
                if (chars[i] >= '0' && chars[i] <= '9') chars[i] = (char)('\u0660' + (chars[i] - '0'));
            return new string(chars);
        }
    }
}
