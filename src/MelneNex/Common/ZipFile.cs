using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace MelneNex.Common
{
    /// <summary>ZIP archives (System.IO.Compression). Paths on disk; '\' counts as '/'.</summary>
    public class ZipFile
    {
        public ZipFile()
        {
        }

        private static string Disk(string path)
        {
            return Path.GetFullPath((path ?? "").Replace('\\', '/'));
        }

        /// <summary>
        /// Writes the archive <paramref name="zipPath"/> (replacing it) with each of the files that
        /// exists, named by its path under <paramref name="baseDir"/>, and one more entry
        /// <paramref name="entryName"/> holding <paramref name="entryText"/> (UTF-8) when a name is
        /// given. Level 0 stores the files, 1 to 3 packs them fast, more packs them best.
        /// </summary>
        public void Create(string[] files, string baseDir, string zipPath, int level, string entryText, string entryName)
        {
            CompressionLevel compression = level <= 0 ? CompressionLevel.NoCompression : level <= 3 ? CompressionLevel.Fastest : CompressionLevel.Optimal;
            string root = Disk(baseDir).TrimEnd('/') + "/";
            string target = Disk(zipPath);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            using (FileStream stream = new FileStream(target, FileMode.Create))
            using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                foreach (string file in files)
                {
                    if (string.IsNullOrEmpty(file)) continue;
                    string full = Disk(file);
                    if (!File.Exists(full)) continue;
                    string name = full.StartsWith(root, StringComparison.Ordinal) ? full.Substring(root.Length) : Path.GetFileName(full);
                    using (Stream entry = zip.CreateEntry(name, compression).Open())
                    using (FileStream input = File.OpenRead(full))
                        input.CopyTo(entry);
                }
                if (!string.IsNullOrEmpty(entryName))
                {
                    using (Stream entry = zip.CreateEntry(entryName.Replace('\\', '/').TrimStart('/'), compression).Open())
                    {
                        byte[] bytes = new UTF8Encoding(false).GetBytes(entryText ?? "");
                        entry.Write(bytes, 0, bytes.Length);
                    }
                }
            }
        }
    }
}
