/*
 * Turns a saved FTP listing file into one text line per parsed entry: FileIO loads the bytes, they
 * are decoded as UTF-8, and FileDetailParser splits them into entries. The formatted lines go to
 * the console, and the same text is saved as UTF-8 to the second path. Any exception ends with its
 * message on standard error and exit code 1.
 */
using System;
using System.Text;
using FTPUtils.Utils;

namespace FTPUtils.Example
{
    /// <summary>
    /// Reads a saved FTP directory listing, prints each entry and saves the printed text.
    /// Usage: FTPUtils.Example LISTING OUTPUT
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: FTPUtils.Example LISTING OUTPUT");
                return 1;
            }
            try
            {
                string listing = Encoding.UTF8.GetString(FileIO.LoadFile(args[0]));
                StringBuilder text = new StringBuilder();
                foreach (FileDetail detail in FileDetailParser.GetFileDetails(listing))
                {
                    text.AppendLine(string.Format("Name={0} IsDirectory={1} Size={2} CreateTime={3:yyyy-MM-dd HH:mm:ss} Flags={4} Owner={5} Group={6}",
                        detail.Name, detail.IsDirectory, detail.Size, detail.CreateTime, detail.Flags, detail.Owner, detail.Group));
                }
                string output = text.ToString();
                Console.Write(output);
                // The file gets exactly the printed text, so if no entries are parsed an empty
                // file is written.
                FileIO.SaveFile(Encoding.UTF8.GetBytes(output), args[1]);
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
