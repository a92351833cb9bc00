/*
 * Writes diagnostic messages and two CSV record logs to files. Init reads a base folder and a bit
 * mask from the registry; until it runs, or if that folder is missing, every level flag stays
 * false and Error, Warn, Info and Debug write nothing. Each write opens its file in append mode
 * with Shift_JIS encoding and closes it again, and exceptions are printed to the console instead
 * of thrown. Process and Send are gated by Settings values rather than the mask, and they write to
 * paths taken from Settings.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

namespace Meldaria
{
	public static class Logger
	{
        private const string LOG_FILE = "debug.log";
        private static string applicationData;

		/// <summary>
		/// Bit values of the registry mask; for example, level 5 (0x01 | 0x04) turns on only error
		/// and info.
		/// </summary>
		private struct LEVEL
		{
			public const int ERROR = 0x01;
			public const int WARN = 0x02;
			public const int INFO = 0x04;
			public const int DEBUG = 0x08;
		};
		private static string logFilePath = "";
		private static bool errorFlag = false;
		private static bool warnFlag = false;
		private static bool infoFlag = false;
		private static bool debugFlag = false;
		private static int level = 0;
		
		public static void Init()
		{
			try
			{
                // OpenSubKey returns null when the key is absent, so the call on it throws and the
                // catch below leaves all flags false.
                applicationData = (string)Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\CALTEVEX Communications\\TG Driver").GetValue("ApplicationData", "");
				level = (int)Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\CALTEVEX Communications\\TG Driver").GetValue("Debug", 0);
                logFilePath = Path.Combine(applicationData, LOG_FILE);
                // Flags are set only when the folder exists, so a nonzero mask still logs nothing
                // if the folder is missing.
                if (!String.IsNullOrEmpty(logFilePath) && Directory.Exists(applicationData))
				{
					errorFlag = ((level & LEVEL.ERROR) != 0);
					warnFlag = ((level & LEVEL.WARN) != 0);
					infoFlag = ((level & LEVEL.INFO) != 0);
					debugFlag = ((level & LEVEL.DEBUG) != 0);
				}
				// This writes only if the debug bit was just enabled, which makes it the first
				// debug record, showing the path and mask.
				Debug(String.Format("log file={0}, level={1}", logFilePath, level));
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}
		}
		
		public static void Error(string msg)
		{
			if(errorFlag)
			{
				Write(msg, "error");
			}
		}
		
		public static void Warn(string msg)
		{
			if(warnFlag)
			{
				Write(msg, "warn");
			}
		}
		
		public static void Info(string msg)
		{
			if(infoFlag)
			{
				Write(msg, "info");
			}
		}
		
		public static void Debug(string msg)
		{
			if(debugFlag)
			{
				Write(msg, "debug");
			}
		}

		private static void Write(string msg, string levelString)
		{
			try
			{
                using(StreamWriter sw = new StreamWriter(logFilePath, true, Encoding.GetEncoding("Shift_JIS")))
                {
					StackTrace st = new StackTrace();
					// Frame 0 is Write and frame 1 is the level method, so frame 2 is that
					// method's caller, whose type and name go in the record.
					StackFrame sf = st.GetFrame(2);
					MethodBase mb = sf.GetMethod();
					sw.WriteLine("{0},{1},{2},{3}", DateTime.Now, levelString,mb.DeclaringType.Name + "." + mb.Name + "()", msg);
				}
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}
		}
		
		/// <summary>
		/// Appends one CSV record per processed item, and the result is written as its integer
		/// value.
		/// </summary>
		public static void Process(int number, ExecResult result, string detail, string sendto, int useencrypt, string[] attachments)
		{
			if(Settings.OutputProcessLog == OutputProcessLogType.True)
			{
				try
				{
					// Each attachment becomes its own quoted column: {"a","b"} gives "a","b", and
					// an empty array gives one empty column "".
					String attach = "\"" + String.Join("\",\"", attachments) + "\"";
               		using(StreamWriter sw = new StreamWriter(Settings.ProcessLogFile, true, Encoding.GetEncoding("Shift_JIS")))
                	{
						// Newlines in the detail become spaces so that each record stays on one
						// line, and the detail is quoted so that its commas stay in one column.
						sw.WriteLine("{0},\"{1}\",{2},\"{3}\",\"{4}\",{5},{6}", number, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), (int)result, detail.Replace("\r\n", " ").Replace("\n", " ").Replace("\"", "\"\""), sendto, useencrypt, attach);
					}
				}
				catch(Exception ex)
				{
					Console.WriteLine(ex.StackTrace);
				}
	        }
		}
		
		public static void Send(int number, string sendto, int useencrypt, string[] attachments)
		{
			// Send records are written for both the Log and the LogAndFiles choices.
			if(Settings.CollectData == CollectDataType.Log || Settings.CollectData == CollectDataType.LogAndFiles)
			{
				try
				{
		                    String attach = "\"" + String.Join("\",\"", attachments) + "\"";
               				using(StreamWriter sw = new StreamWriter(Settings.SendLogFile, true, Encoding.GetEncoding("Shift_JIS")))
		                    {
						sw.WriteLine("{0},\"{1}\",\"{2}\",{3},{4}", number, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), sendto, useencrypt, attach);
					}
				}
				catch(Exception ex)
				{
					Console.WriteLine(ex.StackTrace);
				}
	        }
		}
	}
}
