using System.IO;
using System.Linq;

namespace Dalvovo.Utils
{
    public static class DirectoryUtils
    {
        /// <summary>
        /// The size of all the files in the folder and its subfolders, in GB (2^30 bytes). A
        /// folder that does not exist yet holds nothing.
        /// </summary>
        public static double GetDirectorySizeInGB(string path)
        {
            if (!Directory.Exists(path))
                return 0;

            var bytes = new DirectoryInfo(path).EnumerateFiles("*", SearchOption.AllDirectories).Sum(file => file.Length);
            return bytes / (1024.0 * 1024.0 * 1024.0);
        }
    }
}
