/*
 * GeneralMethods members that the posts area needs (docs/missing.md 2.2).
 */
using System;

namespace DraroVo
{
    public partial class GeneralMethods
    {
        /// <summary>Address of a post's picture: an absolute address stays as it is, a path (such as
        /// /uploads/posts/1.png) goes under ZenvariaCDN; no picture gives "".</summary>
        public static string GetPostImageUrl(string picture)
        {
            if (string.IsNullOrWhiteSpace(picture))
                return "";
            if (picture.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || picture.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                return picture;
            return ZenvariaCDN + (picture.StartsWith("/") ? "" : "/") + picture;
        }
    }
}
