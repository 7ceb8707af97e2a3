/*
 * Passes each call on to Intermediary together with the stored native remote storage address, and
 * returns its result. FileRead is the one method with logic: it sizes a buffer from the reported
 * file size and trims it to the bytes actually read. FileRead and FileWrite are internal and are
 * called by SteamRemoteStorageFileStream.
 */
using System;

namespace SteamApiNet
{
    public sealed class SteamRemoteStorage
    {
        private readonly IntPtr address_;

        internal SteamRemoteStorage(IntPtr address)
        {
            address_ = address;
        }

        public bool FileExists(string fileName)
        {
            return Intermediary.SteamRemoteStorage_FileExists(address_, fileName);
        }

        public bool FileDelete(string fileName)
        {
            return Intermediary.SteamRemoteStorage_FileDelete(address_, fileName);
        }

        public bool GetQuota(out int totalBytes, out int availableBytes)
        {
            return Intermediary.SteamRemoteStorage_GetQuota(address_, out totalBytes, out availableBytes);
        }

        internal byte[] FileRead(string fileName)
        {
            int size = Intermediary.SteamRemoteStorage_GetFileSize(address_, fileName);
            byte[] data = new byte[size];
            // A size of zero skips the native read and yields an empty array.
            int read = size > 0 ? Intermediary.SteamRemoteStorage_FileRead(address_, fileName, data, size) : 0;
            // A short read trims the array, so callers get only real bytes: a reported size of 100
            // with 60 bytes read returns a 60-byte array.
            if (read != size)
            {
                Array.Resize(ref data, read);
            }
            return data;
        }

        internal bool FileWrite(string fileName, byte[] data, int size)
        {
            return Intermediary.SteamRemoteStorage_FileWrite(address_, fileName, data, size);
        }
    }
}
