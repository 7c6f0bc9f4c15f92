/*
 * Reads a whole file into a byte array and writes a byte array to a file. Any failure, including a
 * missing file, is rethrown as a plain Exception whose message is a fixed prefix plus the original
 * message.
 */
using System;
using System.IO;

namespace FTPUtils.Utils
{
    static class FileIO
    {
        public static byte[] LoadFile(string filePath)
        {
            try
            {
                // This throw is inside the try, so it comes out wrapped as "Failed to load file.
                // File ... not found."
                if (!File.Exists(filePath))
                {
                    throw new Exception("File " + filePath + " not found.");
                }
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    byte[] fileBytes = new byte[fileStream.Length];
                    // Only one Read call is made. If it returns fewer bytes than the file length,
                    // the load fails rather than reading again.
                    int bytesRead = fileStream.Read(fileBytes, 0, fileBytes.Length);
                    if (bytesRead != fileBytes.Length)
                    {
                        throw new Exception("Could not read file completely.");
                    }
                    fileStream.Close();
                    return fileBytes;
                }
            }
            catch (Exception ex)
            {
                // Only the message text carries over; the new exception has no inner exception.
                throw new Exception("Failed to load file. " + ex.Message);
            }
        }

        public static void SaveFile(byte[] file, string filePath)
        {
            try
            {
                // FileMode.Create makes a new file or truncates an existing one before writing.
                using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
                {
                    fileStream.Write(file, 0, file.Length);
                    fileStream.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to save file. " + ex.Message);
            }
        }
    }
}
