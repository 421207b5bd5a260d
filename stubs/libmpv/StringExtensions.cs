// Stand-in for the string helpers of the libmpv player wrapper.
namespace libmpv.Extensions
{
    public static class StringExtensions
    {
        public const string Empty = "";

        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }
    }
}
