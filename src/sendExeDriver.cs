/*
 * Declares a data-kind enum where LogAndFiles equals Log plus Files, and a COPYDATASTRUCT layout
 * with a wide-string payload.
 */
using System;
using System.Windows.Forms;

using System.Runtime.InteropServices;

namespace Meldaria
{
	public enum CollectDataType
	{
		None = 0,
		Log = 1,
		Files = 2,
		LogAndFiles = 3
	};
	internal struct COPYDATASTRUCT
	{
		public IntPtr dwData;
		public uint   cbData;
		[MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
		public string lpData;
	};
}
