/*
 * Checks that FileIO.SaveFile and LoadFile round-trip bytes through a real temp file. Loading a
 * missing path must fail with a plain Exception whose message names the path.
 */
using System;
using System.IO;
using FTPUtils.Utils;
using Xunit;

namespace FTPUtils.Tests
{
    public class FileIOTests
    {
        [Fact]
        public void SaveThenLoadGivesSameBytesAndReplacesLongerFile()
        {
            string path = Path.GetTempFileName();
            try
            {
                FileIO.SaveFile(new byte[] { 1, 2, 3, 4, 5, 6 }, path);
                Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, FileIO.LoadFile(path));

                // Writing two bytes over six must replace the file, or the load would return 9, 8,
                // 3, 4, 5, 6.
                FileIO.SaveFile(new byte[] { 9, 8 }, path);
                Assert.Equal(new byte[] { 9, 8 }, FileIO.LoadFile(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void LoadMissingFileThrows()
        {
            // A random GUID name under the temp folder gives a path that does not exist.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

            Exception ex = Assert.Throws<Exception>(() => FileIO.LoadFile(path));

            Assert.Equal("Failed to load file. File " + path + " not found.", ex.Message);
        }
    }
}
