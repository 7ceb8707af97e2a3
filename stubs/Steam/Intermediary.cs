// Stand-in for the Steam client bridge: Steam never runs here, so every call answers "not running", failure or zero and none throws.
using System;

namespace SteamApiNet
{
    internal static class Intermediary
    {
        public delegate void CallbackHandler(IntPtr data);

        public static bool Init()
        {
            return false;
        }

        public static void Shutdown()
        {
        }

        public static bool IsSteamRunning_()
        {
            return false;
        }

        public static bool RestartAppIfNecessary(int unOwnAppID)
        {
            return false;
        }

        public static void RunCallbacks()
        {
        }

        /// <summary>
        /// The handler is discarded here, so RunCallbacks never calls it. In Steamworks,
        /// SteamAPI_RunCallbacks dispatches pending results to handlers that are registered.
        /// </summary>
        public static void RegisterCallback(int callbackId, CallbackHandler handler)
        {
        }

        public static void WriteMiniDump(int uStructuredExceptionCode, IntPtr pvExceptionInfo, int uBuildID)
        {
        }

        public static void SetMiniDumpComment(string pchMsg)
        {
        }

        public static IntPtr SteamClient_()
        {
            return IntPtr.Zero;
        }

        public static IntPtr SteamUser_()
        {
            return IntPtr.Zero;
        }

        public static IntPtr SteamFriends_()
        {
            return IntPtr.Zero;
        }

        public static IntPtr SteamUtils_()
        {
            return IntPtr.Zero;
        }

        public static IntPtr SteamUserStats_()
        {
            return IntPtr.Zero;
        }

        public static IntPtr SteamApps_()
        {
            return IntPtr.Zero;
        }

        public static IntPtr SteamRemoteStorage_()
        {
            return IntPtr.Zero;
        }

        public static bool SteamUserStats_RequestCurrentStats(IntPtr self)
        {
            return false;
        }

        public static bool SteamUserStats_StoreStats(IntPtr self)
        {
            return false;
        }

        public static bool SteamUserStats_GetStat(IntPtr self, string pchName, out int pData)
        {
            pData = 0;
            return false;
        }

        public static bool SteamUserStats_SetStat(IntPtr self, string pchName, int nData)
        {
            return false;
        }

        public static bool SteamUserStats_ResetAllStats(IntPtr self, bool bAchievementsToo)
        {
            return false;
        }

        public static string SteamApps_GetCurrentGameLanguage(IntPtr self)
        {
            return string.Empty;
        }

        public static bool SteamRemoteStorage_FileExists(IntPtr self, string pchFile)
        {
            return false;
        }

        public static bool SteamRemoteStorage_FileDelete(IntPtr self, string pchFile)
        {
            return false;
        }

        public static bool SteamRemoteStorage_GetQuota(IntPtr self, out int pnTotalBytes, out int puAvailableBytes)
        {
            pnTotalBytes = 0;
            puAvailableBytes = 0;
            return false;
        }

        public static int SteamRemoteStorage_GetFileSize(IntPtr self, string pchFile)
        {
            return 0;
        }

        public static int SteamRemoteStorage_FileRead(IntPtr self, string pchFile, byte[] pvData, int cubDataToRead)
        {
            return 0;
        }

        public static bool SteamRemoteStorage_FileWrite(IntPtr self, string pchFile, byte[] pvData, int cubData)
        {
            return false;
        }
    }
}
