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
        public DpkFileSystem(string name, string archivePath, FileAccess access)
        {
        }

        public void MakeDefault()
        {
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
