/*
 * A static facade over Intermediary's native Steam calls. Init, Shutdown, RunCallbacks and the
 * minidump helpers pass straight through. Each interface accessor wraps a native address in a
 * managed object the first time it is read and caches it in a static field. A zero address yields
 * null, and because the cache test is a null check, that null is not stored and the native lookup
 * runs again on the next read.
 */
using System;

namespace SteamApiNet
{
	public static class SteamApi
	{
		public static bool IsSteamRunning
		{
			// Not cached, so each read asks Intermediary again and the value can differ between
			// reads.
			get { return IsSteamRunning_(); }
		}

		static SteamClient steamClient_;

		public static SteamClient SteamClient
		{
			// Built on first read through SteamClient_ and reused after that; the six accessors
			// below follow the same pattern, each with its own field.
			get { if (steamClient_ == null) steamClient_ = SteamClient_(); return steamClient_; }
		}

		static SteamUser steamUser_;

		public static SteamUser SteamUser
		{
			get	{ if (steamUser_ == null) steamUser_ = SteamUser_(); return steamUser_; }
		}

		static SteamFriends steamFriends_;

		public static SteamFriends SteamFriends
		{
			get { if (steamFriends_ == null) steamFriends_ = SteamFriends_(); return steamFriends_; }
		}

		static SteamUtils steamUtils_;

		public static SteamUtils SteamUtils
		{
			get { if (steamUtils_ == null) steamUtils_ = SteamUtils_(); return steamUtils_; }
		}

		static SteamUserStats steamUserStats_;

		public static SteamUserStats SteamUserStats
		{
			get { if (steamUserStats_ == null) steamUserStats_ = SteamUserStats_(); return steamUserStats_; }
		}

		static SteamApps steamApps_;

		public static SteamApps SteamApps
		{
			get { if (steamApps_ == null) steamApps_ = SteamApps_(); return steamApps_; }
		}

		static SteamRemoteStorage steamRemoteStorage_;

		public static SteamRemoteStorage SteamRemoteStorage
		{
			get { if (steamRemoteStorage_ == null) steamRemoteStorage_ = SteamRemoteStorage_(); return steamRemoteStorage_; }
		}

		public static void Shutdown()
		{
			// The cached wrapper fields are not reset here, so they keep their addresses after
			// shutdown.
			Intermediary.Shutdown();
		}

		static bool IsSteamRunning_()
		{
			return Intermediary.IsSteamRunning_();
		}

		public static bool RestartAppIfNecessary(int unOwnAppID)
		{
			return Intermediary.RestartAppIfNecessary(unOwnAppID);
		}

		public static void WriteMiniDump(int uStructuredExceptionCode, IntPtr pvExceptionInfo, int uBuildID)
		{
			Intermediary.WriteMiniDump(uStructuredExceptionCode, pvExceptionInfo, uBuildID);
		}

		public static void SetMiniDumpComment(string pchMsg)
		{
			Intermediary.SetMiniDumpComment(pchMsg);
		}

		static SteamClient SteamClient_()
		{
			IntPtr address = Intermediary.SteamClient_();
			// Zero means no interface came back. Returning null instead of wrapping it lets
			// callers test for null and leaves the cache empty for a later retry.
			return address == IntPtr.Zero ? null : new SteamClient(address);
		}

		public static bool Init()
		{
			return Intermediary.Init();
		}

		static SteamUser SteamUser_()
		{
			IntPtr address = Intermediary.SteamUser_();
			return address == IntPtr.Zero ? null : new SteamUser(address);
		}

		static SteamFriends SteamFriends_()
		{
			IntPtr address = Intermediary.SteamFriends_();
			return address == IntPtr.Zero ? null : new SteamFriends(address);
		}

		static SteamUtils SteamUtils_()
		{
			IntPtr address = Intermediary.SteamUtils_();
			return address == IntPtr.Zero ? null : new SteamUtils(address);
		}

		static SteamUserStats SteamUserStats_()
		{
			IntPtr address = Intermediary.SteamUserStats_();
			return address == IntPtr.Zero ? null : new SteamUserStats(address);
		}

		static SteamApps SteamApps_()
		{
			IntPtr address = Intermediary.SteamApps_();
			return address == IntPtr.Zero ? null : new SteamApps(address);
		}

		static SteamRemoteStorage SteamRemoteStorage_()
		{
			IntPtr address = Intermediary.SteamRemoteStorage_();
			return address == IntPtr.Zero ? null : new SteamRemoteStorage(address);
		}

		public static void RunCallbacks()
		{
			// Passes straight through to Intermediary; this class keeps no state for it.
			Intermediary.RunCallbacks();
		}
	}
}
