// Stand-in for the absent engine: the archive file system and the file path attributes of the editor.
using System;
using System.IO;

namespace Engine.FileSystem
{
    /// <summary>
    /// A file system over a package archive. No archive is shipped; the files are read from the current directory.
    /// </summary>
    public class DpkFileSystem
    {
        private static DpkFileSystem default_;
        private readonly string name_;
        private readonly string archivePath_;
        private readonly FileAccess access_;

        public DpkFileSystem(string name, string archivePath, FileAccess access)
        {
            name_ = name;
            archivePath_ = archivePath;
            access_ = access;
        }

        public void MakeDefault()
        {
            default_ = this;
        }
    }

    public class BufferedFileStream : FileStream
    {
        private const int BufferSize = 64 * 1024;

        public BufferedFileStream(string path, FileMode mode, FileAccess access)
            : base(path, mode, access, FileShare.Read, BufferSize)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class GameWorldPathAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class XmlPathAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ImagePathAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ShaderPathAttribute : Attribute
    {
    }
}
