/*
 * Describes one entry of a directory listing as FileDetailParser builds it: its name and directory
 * flag, plus whichever of creation time, size, Unix flags, owner and group the listing style
 * supplies. Every setter is private, so only the constructors can set values. The overload used
 * decides which properties an entry carries, and the rest keep their defaults.
 */
using System;
using System.Xml.Serialization;

namespace FTPUtils.Utils
{
    public class FileDetail
    {
        public FileDetail()
        {
        }

        /// <summary>
        /// GetFileDetails builds a placeholder with this overload, named "..", before it picks a
        /// parser.
        /// </summary>
        public FileDetail(string name)
        {
            Name = name;
        }

        public FileDetail(Boolean isDirectory, string name)
        {
            IsDirectory = isDirectory;
            Name = name;
        }

        public FileDetail(Boolean isDirectory, DateTime createTime, string name)
        {
            IsDirectory = isDirectory;
            CreateTime = createTime;
            Name = name;
        }

        public FileDetail(Boolean isDirectory, string name, long size)
        {
            IsDirectory = isDirectory;
            Name = name;
            Size = size;
        }

        public FileDetail(Boolean isDirectory, DateTime createTime, string name, long size)
        {
            IsDirectory = isDirectory;
            CreateTime = createTime;
            Name = name;
            Size = size;
        }

        public FileDetail(string flags, string owner, string group, Boolean isDirectory, string name)
        {
            Flags = flags;
            Owner = owner;
            Group = group;
            IsDirectory = isDirectory;
            Name = name;
        }

        /// <summary>
        /// The Unix-style parser uses this overload when its date text parses, and the overload
        /// without createTime when it does not.
        /// </summary>
        public FileDetail(string flags, string owner, string group, Boolean isDirectory, DateTime createTime, string name)
        {
            Flags = flags;
            Owner = owner;
            Group = group;
            IsDirectory = isDirectory;
            CreateTime = createTime;
            Name = name;
        }

        /// <summary>
        /// Holds the ten permission characters, directory flag included, e.g. "drwxr-xr-x".
        /// </summary>
        [XmlAttribute("Flags")]
        public string Flags { get; private set; }

        [XmlAttribute("Owner")]
        public string Owner { get; private set; }

        [XmlAttribute("Group")]
        public string Group { get; private set; }

        [XmlAttribute("IsDirectory")]
        public Boolean IsDirectory { get; private set; }

        /// <summary>
        /// Stays DateTime.MinValue when the parser could not read a date, because the overloads
        /// without createTime never assign it.
        /// </summary>
        [XmlAttribute("CreateTime")]
        public DateTime CreateTime { get; private set; }

        [XmlAttribute("Name")]
        public string Name { get; private set; }

        /// <summary>
        /// Only the IED-style parsers pass a size. Unix and Windows entries, and IED directories,
        /// keep 0.
        /// </summary>
        [XmlAttribute("Size")]
        public long Size { get; private set; }
    }

}
