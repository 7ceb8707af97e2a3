/*
 * Wraps a few Windows API calls behind static methods: setting a uniform gamma ramp on the screen,
 * listing and switching 32-bit fullscreen display modes, and watching for HID devices being
 * attached or removed. The raw imports, constants and marshaled structs sit in private nested
 * classes. The public methods fill those structs, call the API and reduce the result to a bool or
 * a handle. Device notifications need RegisterInputDeviceNotification on a window first. That
 * window's procedure then passes messages to HandleWndProc, which also blocks some system commands
 * while fullscreen. The handle is later given to UnregisterInputDeviceNotification.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GartaLix
{
	public static class Win32
	{
		#region Win32 API

		// prevent internal use (no exposure)
		static class Gdi32
		{
			[DllImport("gdi32.dll")]
			public static extern bool SetDeviceGammaRamp(IntPtr hDC, ref RAMP lpRamp);

			/// <summary>
			/// Gamma ramp layout passed to SetDeviceGammaRamp. Each channel is marshaled inline as
			/// 256 16-bit values, so SetGammaRamp allocates each array at that length before the
			/// call.
			/// </summary>
			public struct RAMP
			{
				[MarshalAs(UnmanagedType.ByValArray, SizeConst=256)]
				public ushort[] Red;

				[MarshalAs(UnmanagedType.ByValArray, SizeConst=256)]
				public ushort[] Green;

				[MarshalAs(UnmanagedType.ByValArray, SizeConst=256)]
				public ushort[] Blue;
			}
		}

		static class User32
		{
            public const int ENUM_CURRENT_SETTINGS = -1;
            public const int ENUM_REGISTRY_SETTINGS = -2;

			#region User32 Constants
			public const int WM_SYSCOMMAND              = 0x0112;
			public const int WM_DEVICECHANGE            = 0x0219;
			public const int SC_SIZE                    = 0xF000;
			public const int SC_MOVE                    = 0xF010;
			public const int SC_MINIMIZE                = 0xF020;
			public const int SC_MAXIMIZE                = 0xF030;
			public const int SC_NEXTWINDOW              = 0xF040;
			public const int SC_PREVWINDOW              = 0xF050;
			public const int SC_CLOSE                   = 0xF060;
			public const int SC_VSCROLL                 = 0xF070;
			public const int SC_HSCROLL                 = 0xF080;
			public const int SC_MOUSEMENU               = 0xF090;
			public const int SC_KEYMENU                 = 0xF100;
			public const int SC_ARRANGE                 = 0xF110;
			public const int SC_RESTORE                 = 0xF120;
			public const int SC_TASKLIST                = 0xF130;
			public const int SC_SCREENSAVE              = 0xF140;
			public const int SC_HOTKEY                  = 0xF150;
			public const int SC_DEFAULT                 = 0xF160;
			public const int SC_MONITORPOWER            = 0xF170;
			public const int SC_CONTEXTHELP             = 0xF180;
			public const int SC_SEPARATOR               = 0xF00F;
			public const int DBT_DEVNODES_CHANGED       = 0x0007;
			public const int DBT_DEVICEARRIVAL          = 0x8000;
			public const int DBT_DEVICEREMOVECOMPLETE   = 0x8004;
			public const int DBT_DEVTYP_OEM             = 0;
			public const int DBT_DEVTYP_DEVNODE         = 1;
			public const int DBT_DEVTYP_VOLUME          = 2;
			public const int DBT_DEVTYP_PORT            = 3;
			public const int DBT_DEVTYP_NET             = 4;
			public const int DBT_DEVTYP_DEVICEINTERFACE = 5;
			public const int DBT_DEVTYP_HANDLE          = 6;
			public const int DBT_DEVTYP_DEVINST         = 7;
			public const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;
			public const int DEVICE_NOTIFY_SERVICE_HANDLE = 1;
			public const int DEVICE_NOTIFY_ALL_INTERFACE_CLASSES = 4;
			#endregion

			[DllImport("user32.dll")]
			public static extern bool EnumDisplaySettings(string deviceName, int modeNum, ref DEVMODE devMode);

			[DllImport("user32.dll")]
			public static extern DISP_CHANGE ChangeDisplaySettings(ref DEVMODE devMode, int flags);

			[DllImport("user32.dll")]
			public static extern DISP_CHANGE ChangeDisplaySettings(IntPtr devMode, int flags);

			[DllImport("user32.dll")]
			public static extern IntPtr GetDC(IntPtr hWnd);

			[DllImport("user32.dll", SetLastError = true)]
			public static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, ref DEV_BROADCAST_DEVICEINTERFACE NotificationFilter, int Flags);

			[DllImport("user32.dll", SetLastError = true)]
			public static extern bool UnregisterDeviceNotification(IntPtr Handle);

			/// <summary>
			/// Flags for ChangeDisplaySettings. SetDisplayMode passes Fullscreen, which makes the
			/// change temporary instead of writing it to the registry.
			/// </summary>
			public enum CDS
			{
				Dynamic          = 0,
				UpdateRegistry   = 0x00000001,
				Test             = 0x00000002,
				Fullscreen       = 0x00000004,
				Global           = 0x00000008,
				SetPrimary       = 0x00000010,
				NoReset          = 0x10000000,
				SetRect          = 0x20000000,
				Reset            = 0x40000000,
			}

			/// <summary>
			/// Return codes of ChangeDisplaySettings. Callers here count only Successful as
			/// success, so Restart is reported as false.
			/// </summary>
			public enum DISP_CHANGE
			{
				Successful  = 0,
				Restart     = 1,
				Failed      = -1,
				BadMode     = -2,
				NotUpdated  = -3,
				BadFlags    = -4,
				BadParam    = -5,
				BadDualView = -6,
			}

			[Flags]
			public enum DM
			{
				Orientation        = 0x00000001,
				PaperSize          = 0x00000002,
				PaperLength        = 0x00000004,
				PaperWidth         = 0x00000008,
				Scale              = 0x00000010,
				Position           = 0x00000020,
				NUP                = 0x00000040,
				DisplayOrientation = 0x00000080,
				Copies             = 0x00000100,
				DefaultSource      = 0x00000200,
				PrintQuality       = 0x00000400,
				Color              = 0x00000800,
				Duplex             = 0x00001000,
				YResolution        = 0x00002000,
				TTOption           = 0x00004000,
				Collate            = 0x00008000,
				FormName           = 0x00010000,
				LogPixels          = 0x00020000,
				BitsPerPixel       = 0x00040000,
				PelsWidth          = 0x00080000,
				PelsHeight         = 0x00100000,
				DisplayFlags       = 0x00200000,
				DisplayFrequency   = 0x00400000,
				ICMMethod          = 0x00800000,
				ICMIntent          = 0x01000000,
				MediaType          = 0x02000000,
				DitherType         = 0x04000000,
				PanningWidth       = 0x08000000,
				PanningHeight      = 0x10000000,
				DisplayFixedOutput = 0x20000000,
			}

			/// <summary>
			/// Mirrors the native DEVMODE with explicit byte offsets. Fields that share an offset
			/// reproduce the native unions: the printer fields from 44 to 59 overlay dmPosition,
			/// dmDisplayOrientation and dmDisplayFixedOutput, and dmDisplayFlags shares 116 with
			/// dmNup. The strings use default ANSI marshaling at one byte per character, matching
			/// the ANSI entry points the imports bind to by default.
			/// </summary>
			[StructLayout(LayoutKind.Explicit)]
			public struct DEVMODE
			{
				public const int CCHDEVICENAME = 32;
				public const int CCHFORMNAME = 32;

				[FieldOffset(0), MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHDEVICENAME)]
				public string dmDeviceName;

				[FieldOffset(32)]
				public short dmSpecVersion;

				[FieldOffset(34)]
				public short dmDriverVersion;

				[FieldOffset(36)]
				public short dmSize;

				[FieldOffset(38)]
				public short dmDriverExtra;

				/// <summary>
				/// Tells the API which later fields are filled in; SetDisplayMode sets only bits
				/// per pixel, width and height.
				/// </summary>
				[FieldOffset(40)]
				public DM dmFields;


				[FieldOffset(44)]
				private short dmOrientation;

				[FieldOffset(46)]
				private short dmPaperSize;

				[FieldOffset(48)]
				private short dmPaperLength;

				[FieldOffset(50)]
				private short dmPaperWidth;

				[FieldOffset(52)]
				private short dmScale;

				[FieldOffset(54)]
				private short dmCopies;

				[FieldOffset(56)]
				private short dmDefaultSource;

				[FieldOffset(58)]
				private short dmPrintQuality;


				[FieldOffset(44)]
				public POINTL dmPosition;

				[FieldOffset(52)]
				public int dmDisplayOrientation;

				[FieldOffset(56)]
				public int dmDisplayFixedOutput;


				[FieldOffset(60)]
				public short dmColor;

				[FieldOffset(62)]
				public short dmDuplex;

				[FieldOffset(64)]
				public short dmYResolution;

				[FieldOffset(66)]
				public short dmTTOption;

				[FieldOffset(68)]
				public short dmCollate;

				[FieldOffset(72), MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHFORMNAME)]
				public string dmFormName;

				[FieldOffset(102)]
				public short dmLogPixels;

				[FieldOffset(104)]
				public int dmBitsPerPel;

				[FieldOffset(108)]
				public int dmPelsWidth;

				[FieldOffset(112)]
				public int dmPelsHeight;

				[FieldOffset(116)]
				public int dmDisplayFlags;

				[FieldOffset(116)]
				public int dmNup;

				[FieldOffset(120)]
				public int dmDisplayFrequency;
			}

			/// <summary>
			/// Only the fixed leading fields are used here; dbcc_name holds just one character of
			/// the device name.
			/// </summary>
			public struct DEV_BROADCAST_DEVICEINTERFACE
			{
				public int dbcc_size;
				public int dbcc_devicetype;
				public int dbcc_reserved;
				public Guid dbcc_classguid;
				public char dbcc_name;
			}

			/// <summary>
			/// Header shared by all device broadcast structs; reading it first gives the device
			/// type before the larger struct is read.
			/// </summary>
			public struct DEV_BROADCAST_HDR
			{
				public int dbch_Size;
				public int dbch_DeviceType;
				public int dbch_Reserved;
			}

			public struct POINTL
			{
				public int x;
				public int y;
			}
		}

		#endregion

		#region Hardware
		
		static readonly Guid hidDeviceGuid_ = new Guid("4d1e55b2-f16f-11cf-88cb-001111000030"); // GUID_DEVINTERFACE_HID	

		/// <summary>
		/// Builds one curve and copies it to all three channels. For a gamma other than 1, entry i
		/// is (i / 255) raised to 1 / gamma, scaled to 0..65535 and clamped; with gamma 2.2, entry
		/// 128 becomes about 0.731 * 65535 ≈ 47906. A gamma at or below zero is raised to 0.000001,
		/// which drives every entry except the last to 0.
		/// </summary>
		public static bool SetGammaRamp(float gamma)
		{
			Gdi32.RAMP ramp = new Gdi32.RAMP();
			ramp.Red   = new ushort[256];
			ramp.Green = new ushort[256];
			ramp.Blue  = new ushort[256];

			if (gamma != 1.0f)
			{
				gamma = Math.Max(gamma, 0.000001f);
				float inv_gamma = 1.0f / gamma;

				for (int i = 0; i < 256; ++i)
				{
					float v = i / 255.0f;
					v = (float)Math.Pow(v, inv_gamma);

					ushort color = (ushort)Math.Min(Math.Max((int)Math.Round(v * 65535), 0), 65535);
					ramp.Red[i] = color;
					ramp.Green[i] = color;
					ramp.Blue[i] = color;
				}
			}
			else
			{
				for (int i = 0; i < 256; ++i)
				{
					// Identity ramp: copying the byte into both halves maps 0 to 0, 128 to 32896
					// and 255 to 65535.
					ushort v = (ushort)((i << 8) | i);
					ramp.Red[i] = v;
					ramp.Green[i] = v;
					ramp.Blue[i] = v;
				}
			}

			// GetDC with a zero handle returns the device context for the whole screen, and the
			// method returns the API's success flag.
			return Gdi32.SetDeviceGammaRamp(User32.GetDC(IntPtr.Zero), ref ramp);
		}

		public static bool SetDefaultGammaRamp()
		{
			return SetGammaRamp(1.0f);
		}

		/// <summary>
		/// Lists distinct 32-bit-colour resolutions. Each mode is packed with the width in the high
		/// 16 bits and the height in the low 16, then inserted in sorted position. The list
		/// therefore comes out ordered by width then height, and a size offered at several refresh
		/// rates appears once. Example: 1920 by 1080 packs to 1920 * 65536 + 1080 = 125830200.
		/// </summary>
		public static Size[] GetDisplayModes()
		{
			var modes = new List<int>();

			User32.DEVMODE dm = new User32.DEVMODE();
			// EnumDisplaySettings expects dmSize set to the struct size before it is called.
			dm.dmSize = (short)Marshal.SizeOf(typeof(User32.DEVMODE));

			// Mode indices start at 0 and rise until the API returns false, which ends the
			// enumeration.
			for (int iModes = 0; User32.EnumDisplaySettings(null, iModes, ref dm); iModes++)
			{
				if (dm.dmBitsPerPel == 32)
				{
					int res = (dm.dmPelsWidth << 16) | dm.dmPelsHeight;
					// A non-negative index means the size is already listed; otherwise ~index is
					// the insertion point that keeps the list sorted.
					int index = modes.BinarySearch(res);
					if (index < 0)
						modes.Insert(~index, res);
				}
			}

			Size[] arr = new Size[modes.Count];
			for (int i = 0; i < modes.Count; ++i)
			{
				// Unpacking reverses the shift and mask used when packing.
				int width = modes[i] >> 16;
				int height = modes[i] & 0xFFFF;
				arr[i] = new Size(width, height);
			}
			return arr;
		}

		/// <summary>
		/// Requests a fullscreen mode at the given size with 32 bits per pixel. Refresh rate and
		/// the other fields are left out of dmFields.
		/// </summary>
		public static bool SetDisplayMode(Size size)
		{
			User32.DEVMODE dm = new User32.DEVMODE();
			dm.dmSize = (short)Marshal.SizeOf(typeof(User32.DEVMODE));
			dm.dmBitsPerPel = 32;
			dm.dmPelsWidth = size.Width;
			dm.dmPelsHeight = size.Height;
			dm.dmFields = User32.DM.BitsPerPixel | User32.DM.PelsWidth | User32.DM.PelsHeight;
			return User32.ChangeDisplaySettings(ref dm, (int)User32.CDS.Fullscreen) == User32.DISP_CHANGE.Successful;
		}

		/// <summary>
		/// Passing a null DEVMODE with no flags returns the display to the mode stored in the
		/// registry, undoing SetDisplayMode.
		/// </summary>
		public static bool SetDefaultDisplayMode()
		{
			return User32.ChangeDisplaySettings(IntPtr.Zero, 0) == User32.DISP_CHANGE.Successful;
		}

		/// <summary>
		/// Returns the notification handle to keep for UnregisterInputDeviceNotification, or
		/// IntPtr.Zero on failure, with the error code captured because SetLastError is on.
		/// </summary>
		public static IntPtr RegisterInputDeviceNotification(IntPtr hWnd)
		{
			// Register to receive notifications when a HID device is plugged
			// in or removed from the computer. hWnd must refer to the Mono WinForms
			// backend window.

			User32.DEV_BROADCAST_DEVICEINTERFACE dbdi = new User32.DEV_BROADCAST_DEVICEINTERFACE();
			dbdi.dbcc_devicetype = (int)User32.DBT_DEVTYP_DEVICEINTERFACE;
			dbdi.dbcc_size = Marshal.SizeOf(typeof(User32.DEV_BROADCAST_DEVICEINTERFACE));
			// Only the HID interface class is subscribed, and that is the class HandleWndProc
			// checks for.
			dbdi.dbcc_classguid = hidDeviceGuid_; 

			return User32.RegisterDeviceNotification(hWnd, ref dbdi, User32.DEVICE_NOTIFY_WINDOW_HANDLE);
		}

		public static void UnregisterInputDeviceNotification(IntPtr hDevNotify)
		{
			User32.UnregisterDeviceNotification(hDevNotify);
		}

		/// <summary>
		/// Returns true only for a blocked system command, after setting m.Result to zero; every
		/// other message returns false. inputDeviceChanged is set only when an arrival or removal
		/// carries a device interface whose class GUID is the HID GUID.
		/// </summary>
		public static bool HandleWndProc(ref Message m, bool fullscreen, out bool inputDeviceChanged)
		{
			// Need to handle the message containing the serial string that is
			// returned when the device is plugged in or removed. Note that this
			// does not work during application startup and work only on Windows

			inputDeviceChanged = false;

			if (m.Msg == User32.WM_DEVICECHANGE)
			{
				switch ((int)m.WParam)
				{
				case User32.DBT_DEVICEARRIVAL:
				case User32.DBT_DEVICEREMOVECOMPLETE:
				{
					// The header is read first, so the larger interface struct is read only when
					// the device type says it is present.
					if(((User32.DEV_BROADCAST_HDR)Marshal.PtrToStructure(m.LParam, typeof(User32.DEV_BROADCAST_HDR))).dbch_DeviceType == User32.DBT_DEVTYP_DEVICEINTERFACE)
					{
						// The double negation sets the flag when the class GUID equals the HID
						// GUID.
						if (!(((User32.DEV_BROADCAST_DEVICEINTERFACE)Marshal.PtrToStructure(m.LParam, typeof(User32.DEV_BROADCAST_DEVICEINTERFACE))).dbcc_classguid != hidDeviceGuid_))
						{
							inputDeviceChanged = true;
						}
					}

					break;
				}
				}
			}
			else if (fullscreen && m.Msg == User32.WM_SYSCOMMAND)
			{
				// Disable moving, resizing, maximizing, keymenu, screensave and monitor power commands when in full-screen mode
				switch ((int)m.WParam & 0xfff0)
				{
				// The mask drops the low four bits of wParam, which Windows uses internally, so a
				// value such as 0xF012 still matches SC_MOVE.
				case User32.SC_MOVE:
				case User32.SC_SIZE:
				case User32.SC_MAXIMIZE:
				case User32.SC_KEYMENU:
				case User32.SC_MONITORPOWER:
				case User32.SC_SCREENSAVE:
					// Zeroing the result and returning true tells the caller the command was
					// handled.
					m.Result = IntPtr.Zero;
					return true;
				}
			}

			return false;
		}

		#endregion
	}
}
