// Stand-in support: the board folder that the stand-ins share (see README).
using System;
using System.IO;

namespace Stubs
{
    /// <summary>
    /// $G120_BOARDS (default: the temp folder's G120Boards); each sub-folder is one board.
    /// </summary>
    internal static class Boards
    {
        public static string Folder
        {
            get
            {
                return Environment.GetEnvironmentVariable("G120_BOARDS") ?? Path.Combine(Path.GetTempPath(), "G120Boards");
            }
        }

        public static string[] All()
        {
            if (!Directory.Exists(Folder))
                return new string[0];
            string[] boards = Directory.GetDirectories(Folder);
            Array.Sort(boards, StringComparer.Ordinal);
            return boards;
        }
    }
}
