/*
 * Pins down what FileDetailParser.GetFileDetails returns for sample listings in the NewIED, IED,
 * Unix ls-style and Windows DIR-style layouts. Each test parses a CRLF-separated string and checks
 * the returned array in listing order for names, directory flags, sizes and dates. The last test
 * shows that the layout is chosen once per listing, from the first line that matches.
 */
using System;
using FTPUtils.Utils;
using Xunit;

namespace FTPUtils.Tests
{
    public class FileDetailParserTests
    {
        /// <summary>
        /// Checks the two entries that the NewIED and IED samples both list.
        /// </summary>
        static void AssertComtradeDirectoryAndCfgFile(FileDetail[] details)
        {
            // Both layouts must read dates as day/month/two-digit year in the 2000s, so 13/02/20
            // becomes 13 February 2020.
            Assert.Equal(2, details.Length);
            Assert.Equal("COMTRADE", details[0].Name);
            Assert.True(details[0].IsDirectory);
            Assert.Equal(new DateTime(2020, 2, 13, 10, 15, 30), details[0].CreateTime);
            Assert.Equal("CFG.XML", details[1].Name);
            Assert.False(details[1].IsDirectory);
            Assert.Equal(2048, details[1].Size);
            Assert.Equal(new DateTime(2020, 2, 14, 11, 0, 0), details[1].CreateTime);
        }

        [Fact]
        public void NewIEDListingGivesDirectoryAndFile()
        {
            // Each line is date, time, then <DIR> or a size, then the name, and <DIR> marks a
            // directory.
            FileDetail[] details = FileDetailParser.GetFileDetails("13/02/20 10:15:30 <DIR> COMTRADE\r\n14/02/20 11:00:00 2048 CFG.XML\r\n");

            AssertComtradeDirectoryAndCfgFile(details);
        }

        [Fact]
        public void IEDListingGivesDirectoryAndFile()
        {
            // Same fields in IED order: name first, then <DIR> or size, then date and time.
            FileDetail[] details = FileDetailParser.GetFileDetails("COMTRADE <DIR> 13/02/20 10:15:30\r\nCFG.XML 2048 14/02/20 11:00:00\r\n");

            AssertComtradeDirectoryAndCfgFile(details);
        }

        [Fact]
        public void NewIEDKeepsWholeNameAndSizesOverTwoGigabytes()
        {
            // 3000000000 exceeds Int32.MaxValue (2147483647), so Size must hold a long; the double
            // space inside the name must survive, so the name cannot be a single split token.
            FileDetail[] details = FileDetailParser.GetFileDetails("14/02/20 11:00:00 3000000000 event  log.dat\r\n");

            Assert.Single(details);
            Assert.Equal("event  log.dat", details[0].Name);
            Assert.Equal(3000000000L, details[0].Size);
            // The IED layout must also read sizes beyond the Int32 range.
            Assert.Equal(3000000000L, FileDetailParser.GetFileDetails("BIG.DAT 3000000000 14/02/20 11:00:00\r\n")[0].Size);
        }

        [Fact]
        public void IEDSizeThatIsNotAnIntegerThrows()
        {
            // Assert.Throws matches the exact type, so a non-integer size must raise a plain
            // Exception that quotes the bad token.
            Exception ex = Assert.Throws<Exception>(() => FileDetailParser.GetFileDetails("CFG.XML abc 14/02/20 11:00:00\r\n"));

            Assert.Equal("abc is not a valid size (integer)!", ex.Message);
        }

        [Fact]
        public void IEDThreeFieldRecordsMatchFourFieldLayout()
        {
            // The first two lines run date and time together (14/02/2011:00:00 is 14/02/20 at
            // 11:00:00) and put size or <DIR> last. The third uses the four-field order, and all
            // three must give the same fields.
            FileDetail[] details = FileDetailParser.GetFileDetails("CFG.XML 14/02/2011:00:00 2048\r\nCOMTRADE 13/02/2010:15:30 <DIR>\r\nEVENTS.LOG 512 15/02/20 09:30:00\r\n");

            Assert.Equal(3, details.Length);
            Assert.Equal("CFG.XML", details[0].Name);
            Assert.False(details[0].IsDirectory);
            Assert.Equal(2048, details[0].Size);
            Assert.Equal(new DateTime(2020, 2, 14, 11, 0, 0), details[0].CreateTime);
            Assert.Equal("COMTRADE", details[1].Name);
            Assert.True(details[1].IsDirectory);
            // A directory entry reports size 0.
            Assert.Equal(0, details[1].Size);
            Assert.Equal(new DateTime(2020, 2, 13, 10, 15, 30), details[1].CreateTime);
            Assert.Equal("EVENTS.LOG", details[2].Name);
            Assert.False(details[2].IsDirectory);
            Assert.Equal(512, details[2].Size);
            Assert.Equal(new DateTime(2020, 2, 15, 9, 30, 0), details[2].CreateTime);
        }

        [Fact]
        public void UnixListingSkipsTotalLineAndKeepsTenFlagCharactersOwnerGroupAndDate()
        {
            // The leading "total 8" line yields no entry, so only the two listed items come back.
            FileDetail[] details = FileDetailParser.GetFileDetails("total 8\r\ndrwxr-xr-x 2 alice staff 4096 Jan 05 2020 docs\r\n-rw-r--r-- 1 bob users 1234 Feb 11 2021 notes.txt\r\n");

            Assert.Equal(2, details.Length);
            Assert.Equal("docs", details[0].Name);
            Assert.True(details[0].IsDirectory);
            Assert.Equal("drwxr-xr-x", details[0].Flags);
            Assert.Equal("alice", details[0].Owner);
            Assert.Equal("staff", details[0].Group);
            // A Unix date with a year carries no time, so Jan 05 2020 becomes 2020-01-05 at
            // midnight.
            Assert.Equal(new DateTime(2020, 1, 5), details[0].CreateTime);
            Assert.Equal("notes.txt", details[1].Name);
            Assert.False(details[1].IsDirectory);
            Assert.Equal("-rw-r--r--", details[1].Flags);
            Assert.Equal("bob", details[1].Owner);
            Assert.Equal("users", details[1].Group);
            Assert.Equal(new DateTime(2021, 2, 11), details[1].CreateTime);
        }

        [Fact]
        public void UnixRecordWithTimeInsteadOfYearKeepsNameAndNoDate()
        {
            // This record shows a time (10:15) where the year would be.
            FileDetail[] details = FileDetailParser.GetFileDetails("-rw-r--r-- 1 bob users 1234 Feb 11 10:15 recent.txt\r\n");

            Assert.Single(details);
            Assert.Equal("recent.txt", details[0].Name);
            // That form leaves CreateTime at DateTime.MinValue while the name is still read.
            Assert.Equal(DateTime.MinValue, details[0].CreateTime);
        }

        [Fact]
        public void WindowsListingKeepsTwelveHourDates()
        {
            // Windows lines use month-day-year and 12-hour AM/PM times, padded with runs of
            // spaces.
            FileDetail[] details = FileDetailParser.GetFileDetails("02-24-17  11:07AM       <DIR>          Folder\r\n02-24-17  01:07PM              1234 file name.txt\r\n");

            Assert.Equal(2, details.Length);
            Assert.Equal("Folder", details[0].Name);
            Assert.True(details[0].IsDirectory);
            Assert.Equal(new DateTime(2017, 2, 24, 11, 7, 0), details[0].CreateTime);
            Assert.Equal("file name.txt", details[1].Name);
            Assert.False(details[1].IsDirectory);
            // 01:07PM must map to 13:07, and the name keeps its inner space.
            Assert.Equal(new DateTime(2017, 2, 24, 13, 7, 0), details[1].CreateTime);
        }

        [Fact]
        public void FirstMatchingLineDecidesStyleOfWholeListing()
        {
            // The Windows line is read as NewIED, so its name is kept but its date is not.
            FileDetail[] details = FileDetailParser.GetFileDetails("13/02/20 10:15:30 <DIR> COMTRADE\r\n02-24-17 11:07AM <DIR> Folder\r\n");

            Assert.Equal(2, details.Length);
            // The first line fixes the style as NewIED, and its own date parses normally.
            Assert.Equal(new DateTime(2020, 2, 13, 10, 15, 30), details[0].CreateTime);
            Assert.Equal("Folder", details[1].Name);
            Assert.True(details[1].IsDirectory);
            Assert.Equal(DateTime.MinValue, details[1].CreateTime);
        }
    }
}
