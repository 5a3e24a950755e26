/*
 * Unpacks each file entry of a zip stream into its own MemoryStream, rewound to the start, and
 * appends it to the caller's list; entries whose name ends in "/" are folder entries and are
 * skipped. Disposing the archive also disposes the passed-in zip stream, while the caller owns the
 * returned streams.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Common
{
    /// <summary>
    /// 压缩包工具
    /// </summary>
    public static class ZipUtils
    {
        /// <summary>
        /// 解压：把压缩包中的每个文件读入内存流（位置在开头），加入 streams
        /// </summary>
        public static void Decompression(Stream zip, ref List<Stream> streams)
        {
            using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    if (entry.FullName.EndsWith("/"))
                        continue;
                    MemoryStream ms = new MemoryStream();
                    using (Stream s = entry.Open())
                        s.CopyTo(ms);
                    ms.Position = 0;
                    streams.Add(ms);
                }
            }
        }
    }
}
