/*
 * Maps video wildcard patterns such as "*.mp4" to string codes; the codes skip some numbers, so
 * look them up by key rather than deriving them from position.
 */
using System.Collections.Generic;

namespace Transcoding.Utility
{
    public static class VideoFormats
    {
        public static readonly Dictionary<string, string> VideoFormat = new Dictionary<string, string>
        {
            {"*.avi", "1"},
            {"*.rm", "2"},
            {"*.rmvb", "3"},
            {"*.dat", "4"},
            {"*.mpg", "5"},
            {"*.mpeg", "6"},
            {"*.mlv", "7"},
            {"*.mpv", "8"},
            {"*.vob", "9"},
            {"*.asf", "11"},
            {"*.wmv", "12"},
            {"*.mov", "15"},
            {"*.mp4", "16"}
        };
    }
}
