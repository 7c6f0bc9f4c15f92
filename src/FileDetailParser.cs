/*
 * Turns the text of a directory listing into FileDetail entries. GetFileDetails splits the text on
 * '\n' and lets GuessFileListStyle pick one style for every line. It then hands each non-empty
 * line to that style's parser. The Unix parser peels space-separated fields off the front with
 * CutSubstringFromStringWithTrim. Each parser sets a creation time only when its date text matches
 * the style's exact format, parsed with the invariant culture. A line that does not fit the
 * guessed layout throws from Substring, list indexing or the size check, and the whole call fails.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace FTPUtils.Utils
{
    static class FileDetailParser
    {
        /// <summary>
        /// Needs a three-letter month, a two-digit day and a four-digit year. A Unix entry that
        /// shows a time of day in place of the year fails the parse and gets no CreateTime.
        /// </summary>
        const string UNIX_DATE_FORMAT = "MMM dd yyyy";

        const string WINDOWS_DATE_FORMAT = "MM-dd-yy hh:mmtt";

        const string IED_DATE_FORMAT = "dd/MM/yy HH:mm:ss";

        /// <summary>
        /// Reads a fixed layout: 8 date characters, the time, then either "&lt;DIR&gt;" or a size,
        /// then the name. The size is read past and never stored.
        /// </summary>
        static FileDetail ParseFileDetailFromWindowsStyleRecord(string dataRecord)
        {
            string trimmedDataRecord = dataRecord.Trim();

            string date = trimmedDataRecord.Substring(0, 8);
            trimmedDataRecord = trimmedDataRecord.Substring(8, trimmedDataRecord.Length - 8).Trim();

            // Seven characters are taken as the 12-hour time, such as "10:15AM".
            string time = trimmedDataRecord.Substring(0, 7);
            trimmedDataRecord = trimmedDataRecord.Substring(7, trimmedDataRecord.Length - 7).Trim();

            string dateTimeString = date + " " + time;
            DateTime createTime;
            // The date and time are joined with one space, so they line up with the single space
            // in WINDOWS_DATE_FORMAT.
            bool parseResult = DateTime.TryParseExact(dateTimeString, WINDOWS_DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out createTime);

            bool isDirectory;
            // Substring(0, 5) throws if fewer than five characters remain after the time.
            if (trimmedDataRecord.Substring(0, 5) == "<DIR>")
            {
                isDirectory = true;
                trimmedDataRecord = trimmedDataRecord.Substring(5, trimmedDataRecord.Length - 5).Trim();
            }
            else
            {
                // Drops the size field and the first space after it. The name is whatever follows,
                // spaces included.
                trimmedDataRecord = trimmedDataRecord.Remove(0, trimmedDataRecord.IndexOf(' ') + 1);
                isDirectory = false;
            }

            string name = trimmedDataRecord;
            if (parseResult)
            {
                return new FileDetail(isDirectory, createTime, name);
            }
            return new FileDetail(isDirectory, name);
        }

        /// <summary>
        /// Expects the flags, one separator character, then link count, owner, group and size, each
        /// ending at a space, then the date and the name. The link count and size are cut off and
        /// discarded.
        /// </summary>
        static FileDetail ParseFileDetailFromUnixStyleRecord(string dataRecord)
        {
            string trimmedDataRecord = dataRecord.Trim();

            string flags = trimmedDataRecord.Substring(0, 10);

            bool isDirectory = flags[0] == 'd';

            // Starting at 11 skips the character right after the ten flags, whatever it is.
            trimmedDataRecord = trimmedDataRecord.Substring(11).Trim();

            CutSubstringFromStringWithTrim(ref trimmedDataRecord, ' ', 0);  //skip one part

            string owner = CutSubstringFromStringWithTrim(ref trimmedDataRecord, ' ', 0);
            string group = CutSubstringFromStringWithTrim(ref trimmedDataRecord, ' ', 0);
            CutSubstringFromStringWithTrim(ref trimmedDataRecord, ' ', 0);  //skip one part

            // Start index 8 makes the cut end at the first space at or after index 8. That keeps
            // month, day and year or time together; "MMM dd yyyy" is 11 characters long, so the
            // cut falls at index 11.
            string date = CutSubstringFromStringWithTrim(ref trimmedDataRecord, ' ', 8);
            DateTime createTime;
            bool parseResult = DateTime.TryParseExact(date, UNIX_DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out createTime);

            // The name is everything left over, so names with spaces stay whole.
            string name = trimmedDataRecord;

            if (parseResult)
            {
                return new FileDetail(flags, owner, group, isDirectory, createTime, name);
            }
            return new FileDetail(flags, owner, group, isDirectory, name);
        }

        /// <summary>
        /// Expects name, then size or "&lt;DIR&gt;", then date and time, split on runs of spaces. A
        /// name that contains a space is therefore split apart.
        /// </summary>
        static FileDetail ParseFileDetailFromIEDStyleRecord(string dataRecord)
        {
            string name = string.Empty;
            bool isDirectory = false;
            long size = 0;
            DateTime dateTime;
            string trimmedDataRecord = dataRecord.Trim();
            string[] dataRecords = trimmedDataRecord.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // With three fields, the date and time are taken to be glued together in the second
            // field. Its last 8 characters are the HH:mm:ss time and the rest is the date. The
            // fields are then put back in four-field order; for a 16-character glued field,
            // characters 0 to 7 are the date and 8 to 15 the time.
            if (dataRecords.Length == 3)
            {
                string filename = dataRecords[0];
                string date = dataRecords[1].Substring(0, dataRecords[1].Length - 8);
                string time = dataRecords[1].Substring(dataRecords[1].Length - 8);
                string dirSize = dataRecords[2];
                dataRecords = new string[] { filename, dirSize, date, time };
            }

            List<string> tmpStrings = new List<string>();
            foreach (var item in dataRecords)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    tmpStrings.Add(item);
                }
            }

            name = tmpStrings[0];

            if (tmpStrings[1] == "<DIR>")
            {
                isDirectory = true;
            }
            else
            {
                isDirectory = false;
                // A size that is not an integer aborts the whole listing with an exception that
                // quotes the bad text.
                if (long.TryParse(tmpStrings[1], out size) == false)
                {
                    throw new Exception(string.Format("{0} is not a valid size (integer)!", tmpStrings[1]));
                }
            }

            string dateTimeString = tmpStrings[2] + " " + tmpStrings[3];
            bool parseResult = DateTime.TryParseExact(dateTimeString, IED_DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime);

            if (parseResult)
            {
                return new FileDetail(isDirectory, dateTime, name, size);
            }
            return new FileDetail(isDirectory, name, size);
        }

        /// <summary>
        /// Field order here is date, time, size or "&lt;DIR&gt;", name; the name is the rest of the
        /// record, spaces included.
        /// </summary>
        static FileDetail ParseFileDetailFromNewIEDStyleRecord(string dataRecord)
        {
            string name = string.Empty;
            bool isDirectory = false;
            long size = 0;
            DateTime dateTime;
            string trimmedDataRecord = dataRecord.Trim();
            // A count of 4 keeps everything after the third field in the fourth element.
            string[] dataRecords = trimmedDataRecord.Split(new char[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);

            List<string> tmpStrings = new List<string>();
            foreach (var item in dataRecords)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    tmpStrings.Add(item);
                }
            }

            // Fewer than four fields makes this index throw.
            name = tmpStrings[3];

            if (tmpStrings[2] == "<DIR>")
            {
                isDirectory = true;
            }
            else
            {
                isDirectory = false;
                if (long.TryParse(tmpStrings[2], out size) == false)
                {
                    throw new Exception(string.Format("{0} is not a valid size (integer)!", tmpStrings[2]));
                }
            }

            string dateTimeString = tmpStrings[0] + " " + tmpStrings[1];
            bool parseResult = DateTime.TryParseExact(dateTimeString, IED_DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime);

            if (parseResult)
            {
                return new FileDetail(isDirectory, dateTime, name, size);
            }
            return new FileDetail(isDirectory, name, size);
        }

        /// <summary>
        /// Checks lines in order, and the first line that matches a pattern decides the style for
        /// the whole listing. Each pattern is as long as the prefix it tests, so it must match all
        /// of it. A Unix line must start with 'd' or '-', so a line starting with another type
        /// character does not decide the style.
        /// </summary>
        static FileListStyle GuessFileListStyle(string[] dataRecords)
        {
            foreach (string s in dataRecords)
            {
                if (s.Length > 10
                    && Regex.IsMatch(s.Substring(0, 10), "(-|d)(-|r)(-|w)(-|x)(-|r)(-|w)(-|x)(-|r)(-|w)(-|x)"))
                {
                    return FileListStyle.Unix;
                }
                else if (s.Length > 8
                    && Regex.IsMatch(s.Substring(0, 8), "[0-9][0-9]-[0-9][0-9]-[0-9][0-9]"))
                {
                    return FileListStyle.Windows;
                }
                else if (s.Length > 8
                    && Regex.IsMatch(s.Substring(0, 8), "[0-9][0-9]/[0-9][0-9]/[0-9][0-9]"))
                {
                    return FileListStyle.NewIED;
                }
            }
            // IED is the fallback when no line matches, including an empty listing.
            return FileListStyle.IED;
        }

        /// <summary>
        /// Returns the text before the first match of character at or after startIndex, and leaves
        /// the trimmed remainder in trimmedDataRecord. If there is no match, IndexOf gives -1 and
        /// Substring throws ArgumentOutOfRangeException.
        /// </summary>
        static string CutSubstringFromStringWithTrim(ref string trimmedDataRecord, char character, int startIndex)
        {
            int position = trimmedDataRecord.IndexOf(character, startIndex);
            string substring = trimmedDataRecord.Substring(0, position);
            trimmedDataRecord = trimmedDataRecord.Substring(position).Trim();
            return substring;
        }

        public static FileDetail[] GetFileDetails(string datastring)
        {
            var fileDetails = new List<FileDetail>();
            // Splitting only on '\n' leaves any '\r' on the line, and each parser removes it with
            // Trim.
            string[] dataRecords = datastring.Split('\n');

            FileListStyle fileListStyle = GuessFileListStyle(dataRecords);

            foreach (string s in dataRecords)
            {
                // The summary line that may open a Unix listing, such as "total 12", holds no entry.
                if (fileListStyle == FileListStyle.Unix && s.StartsWith("total "))
                {
                    continue;
                }
                // Empty lines, such as the one after a trailing newline, are skipped.
                if (fileListStyle != FileListStyle.Unknown && s != "")
                {
                    var fileDetail = new FileDetail("..");
                    switch (fileListStyle)
                    {
                        case FileListStyle.Unix:
                            fileDetail = ParseFileDetailFromUnixStyleRecord(s);
                            break;
                        case FileListStyle.Windows:
                            fileDetail = ParseFileDetailFromWindowsStyleRecord(s);
                            break;
                        case FileListStyle.IED:
                            fileDetail = ParseFileDetailFromIEDStyleRecord(s);
                            break;
                        case FileListStyle.NewIED:
                            fileDetail = ParseFileDetailFromNewIEDStyleRecord(s);
                            break;
                        // This branch leaves the ".." placeholder in the result.
                        default:
                            break;
                    }
                    fileDetails.Add(fileDetail);
                }
            }
            return fileDetails.ToArray();
        }
    }
}
