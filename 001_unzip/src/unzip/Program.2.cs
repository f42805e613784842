using System.IO.Compression;

namespace UnZip
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length == 1 && System.IO.File.Exists(args[0]) && string.Equals(System.IO.Path.GetExtension(args[0]), ".zip", System.StringComparison.OrdinalIgnoreCase) )
            {
                string baseDirectory = System.IO.Path.GetDirectoryName(args[0]);
                string basePath = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
                string separator = System.IO.Path.DirectorySeparatorChar.ToString();
                string basePrefix = basePath.EndsWith(separator) ? basePath : basePath + separator;
                using(System.IO.Compression.ZipArchive zip = System.IO.Compression.ZipFile.OpenRead(args[0]))
                {
                    foreach(System.IO.Compression.ZipArchiveEntry entry in zip.Entries)
                    {
                        string target = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseDirectory, entry.FullName));
                        if (!(target + separator).StartsWith(basePrefix, System.StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        if (string.IsNullOrEmpty(entry.Name))
                        {
                            System.IO.Directory.CreateDirectory(target);
                            continue;
                        }
                        string targetDirectory = System.IO.Path.GetDirectoryName(target);
                        if (!string.IsNullOrEmpty(targetDirectory))
                        {
                            System.IO.Directory.CreateDirectory(targetDirectory);
                        }
                        entry.ExtractToFile(target, true);
                    }
                }
            }
        }
    }
}
