// Stand-in for Squirrel's ShellLink (not served by any registry): writes and reads a Windows
// shortcut (.lnk) in the Shell Link binary format of the public MS-SHLLINK spec: the 76-byte
// header, a LinkInfo carrying the target as LocalBasePath (ANSI and Unicode) on a minimal
// VolumeID, then StringData (WORKING_DIR, ICON_LOCATION) as Unicode counted strings.
using System;
using System.IO;
using System.Text;

namespace Squirrel.Shell
{
    public class ShellLink
    {
        private const int HasLinkTargetIdList = 0x1, HasLinkInfo = 0x2, HasWorkingDir = 0x10, HasIconLocation = 0x40, IsUnicode = 0x80;
        private static readonly Guid LinkClsid = new Guid("00021401-0000-0000-C000-000000000046");

        public string Target { get; set; }

        public string IconPath { get; set; }

        public int IconIndex { get; set; }

        public string WorkingDirectory { get; set; }

        /// <summary>
        /// Save writes the bytes itself, with a path-only LinkInfo and no target ID list;
        /// Squirrel's class saves through the Windows shell's IShellLinkW and IPersistFile COM
        /// objects, so the files it makes need not match these byte for byte.
        /// </summary>
        public void Save(string path)
        {
            string target = Target ?? "";
            byte[] ansi = Encoding.ASCII.GetBytes(target);
            byte[] unicode = Encoding.Unicode.GetBytes(target);
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                // ShellLinkHeader
                w.Write(0x4C);
                w.Write(LinkClsid.ToByteArray());
                w.Write(HasLinkInfo | HasWorkingDir | HasIconLocation | IsUnicode);
                w.Write(0x80);              // FileAttributes: FILE_ATTRIBUTE_NORMAL
                w.Write(new byte[24]);      // creation, access and write times
                w.Write(0);                 // FileSize
                w.Write(IconIndex);
                w.Write(1);                 // ShowCommand: SW_SHOWNORMAL
                w.Write(new byte[12]);      // HotKey and reserved fields

                // LinkInfo: 0x24-byte header, VolumeID, LocalBasePath, CommonPathSuffix, then their Unicode forms
                int localBasePath = 0x24 + 0x11;
                int suffix = localBasePath + ansi.Length + 1;
                int localBasePathUnicode = suffix + 1;
                int suffixUnicode = localBasePathUnicode + unicode.Length + 2;
                w.Write(suffixUnicode + 2); // LinkInfoSize
                w.Write(0x24);              // LinkInfoHeaderSize
                w.Write(1);                 // LinkInfoFlags: VolumeIDAndLocalBasePath
                w.Write(0x24);              // VolumeIDOffset
                w.Write(localBasePath);
                w.Write(0);                 // CommonNetworkRelativeLinkOffset
                w.Write(suffix);
                w.Write(localBasePathUnicode);
                w.Write(suffixUnicode);
                w.Write(0x11);              // VolumeIDSize
                w.Write(3);                 // DriveType: DRIVE_FIXED
                w.Write(0);                 // DriveSerialNumber
                w.Write(0x10);              // VolumeLabelOffset
                w.Write((byte)0);           // empty volume label
                w.Write(ansi);
                w.Write((byte)0);
                w.Write((byte)0);           // empty CommonPathSuffix
                w.Write(unicode);
                w.Write((short)0);
                w.Write((short)0);          // empty CommonPathSuffixUnicode

                // StringData, then the TerminalBlock of ExtraData
                WriteCounted(w, WorkingDirectory);
                WriteCounted(w, IconPath);
                w.Write(0);
            }
        }

        /// <summary>
        /// Open only parses the file and throws InvalidDataException on a wrong header; Squirrel's
        /// class loads the file through IPersistFile and then asks the shell to resolve the link,
        /// and failures there come out as COM exceptions.
        /// </summary>
        public void Open(string path)
        {
            using (BinaryReader r = new BinaryReader(File.OpenRead(path)))
            {
                if (r.ReadInt32() != 0x4C || new Guid(r.ReadBytes(16)) != LinkClsid)
                {
                    throw new InvalidDataException("Not a shell link: " + path);
                }
                int flags = r.ReadInt32();
                r.ReadBytes(32);
                IconIndex = r.ReadInt32();
                r.ReadBytes(16);
                if ((flags & HasLinkTargetIdList) != 0)
                {
                    r.ReadBytes(r.ReadUInt16());
                }

                Target = null;
                if ((flags & HasLinkInfo) != 0)
                {
                    long start = r.BaseStream.Position;
                    int size = r.ReadInt32();
                    r.BaseStream.Position = start;
                    byte[] info = r.ReadBytes(size);
                    if ((BitConverter.ToInt32(info, 8) & 1) != 0)
                    {
                        // the full path is LocalBasePath followed by CommonPathSuffix
                        Target = BitConverter.ToInt32(info, 4) >= 0x24
                            ? ReadTerminated(info, BitConverter.ToInt32(info, 28), Encoding.Unicode, 2) + ReadTerminated(info, BitConverter.ToInt32(info, 32), Encoding.Unicode, 2)
                            : ReadTerminated(info, BitConverter.ToInt32(info, 16), Encoding.Latin1, 1) + ReadTerminated(info, BitConverter.ToInt32(info, 24), Encoding.Latin1, 1);
                    }
                }

                // StringData in spec order: NAME, RELATIVE_PATH, WORKING_DIR, ARGUMENTS, ICON_LOCATION
                WorkingDirectory = null;
                IconPath = null;
                Encoding encoding = (flags & IsUnicode) != 0 ? Encoding.Unicode : Encoding.Latin1;
                for (int flag = 0x4; flag <= 0x40; flag <<= 1)
                {
                    if ((flags & flag) != 0)
                    {
                        int count = r.ReadUInt16();
                        string value = encoding.GetString(r.ReadBytes(count * (encoding == Encoding.Unicode ? 2 : 1)));
                        if (flag == HasWorkingDir)
                        {
                            WorkingDirectory = value;
                        }
                        else if (flag == HasIconLocation)
                        {
                            IconPath = value;
                        }
                    }
                }
            }
        }

        private static void WriteCounted(BinaryWriter w, string value)
        {
            value = value ?? "";
            w.Write((ushort)value.Length);
            w.Write(Encoding.Unicode.GetBytes(value));
        }

        private static string ReadTerminated(byte[] data, int offset, Encoding encoding, int charSize)
        {
            int end = offset;
            while (end + charSize <= data.Length && (data[end] != 0 || data[end + charSize - 1] != 0))
            {
                end += charSize;
            }
            return encoding.GetString(data, offset, end - offset);
        }
    }
}
