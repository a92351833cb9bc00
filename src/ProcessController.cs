/*
 * Decides whether this launch should stop because another live process with the same name as the
 * current one exists, and if so hands control to that instance. IsInhibitRun walks the same-named
 * processes other than itself and, by RunType, calls one of three polling routines that refetch
 * the process through GetProcess every 100 ms until its main window title matches an expected
 * value or the wait budget drops below zero. The first and normal routines resolve a window handle
 * and deliver the joined command-line text as WM_COPYDATA, then restore that window and bring it
 * to the front. The wizard routine only inspects the title and may show a warning. A true result
 * from any routine ends the scan and is returned as true.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;

namespace Meldaria
{
    /// <summary>
    /// PROCESSの蓄取・wwin32へのメッセージPOST等を行います。
    /// 
    /// </summary>
    class ProcessController {

        /// <summary>
        /// Win32 message and system-command identifiers; SC_RESTORE travels as the wParam of
        /// WM_SYSCOMMAND.
        /// </summary>
        private const uint WM_COPYDATA = 0x004A;
        private const uint WM_SYSCOMMAND = 0x0112;
        private const int SC_RESTORE = 0xF120;

        /// <summary>
        /// Raw user32 entry points; FindWindow's int result is used as a window handle, zero
        /// meaning no match.
        /// </summary>
        [DllImport("user32.dll", EntryPoint="SendMessage")]
        private static extern int SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint="FindWindow")]
        private static extern int FindWindow(String lpClassName, String lpWindowName); 
				
        [DllImport("user32.dll", EntryPoint="SetForegroundWindow")] 
        private static extern int SetForegroundWindow(IntPtr hWnd); 

        [DllImport("user32.dll", EntryPoint="GetClassName")] 
        private static extern int GetClassName(IntPtr hWnd, [Out] StringBuilder lpClassName, int nMaxCount); 

        public ProcessController() {
        }

        /// <summary>
        /// 起動チェック
        /// </summary>
        /// <param name="args"></param>
        /// <param name="runType"></param>
        /// <returns></returns>
        public bool IsInhibitRun(string[] args, RunType runType){
            // Each argument gets a leading newline, so {"a","b"} becomes "\na\nb" and an empty
            // array gives ""; this text is what the other window receives.
            string msg = ""; for(int i=0;i<args.Length;i++) msg += "\n" + args[i];

            Logger.Debug("msg=" + msg + ", runType=" + runType);
            Process currentProc = Process.GetCurrentProcess();
            
            //自分と同名プロセスのプロセスIDを取得
            Process[] procs = Process.GetProcessesByName(currentProc.ProcessName);
            // Instances that exit while being polled return false and the scan moves on to the
            // next one.
            foreach(Process proc in procs) {
                //自分自身のプロセスIDは対象外
                if(proc.Id != currentProc.Id){
                    Logger.Debug("同名 Process 存在 id=" + proc.Id);
                    bool sendMsg = false;
                    if(runType == RunType.First){
                        sendMsg = FirstRun(proc, msg);
                    } else if (runType == RunType.Normal){
                        sendMsg = NormalRun(proc,msg);
                    } else if(runType == RunType.Wizard){
                        // The wizard path sends nothing, so msg is only logged here.
                        sendMsg = WizardRun(proc);
                    }
                    if(sendMsg){
                        return true;
                    }
                }
            }
            // Reached when no other same-named process exists or every one exited during polling.
            return false;
        }

        
        /// <summary>
        /// 初回起動用
        /// </summary>
        /// <param name="process"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
		private bool FirstRun(Process process, String msg){
            //メッセージポスト終了待ち
            int waitTime = Const.PROCESS_WAIT_TIMEOUT;
            // The wait budget only shrinks in the sleep branch, so PROCESS_WAIT_TIMEOUT / 100
            // gives at most 600 polls of about a minute in all.
            int interval = 100;
            int handle;
            // Each pass swaps in a freshly fetched Process object, because a Process instance
            // caches its main window title after the first read.
            while (true){
                //プロセスの維持チェック
                if((process = GetProcess(process)) == null){
                    //正常終了時はメッセージをポストしない
                    return false;
                }
                //タイムアウト
                if(0 > waitTime){
                    // A timeout still returns true, even though no text was delivered.
                    return true;
                }
                if(process.MainWindowTitle == Settings.MainTitle ){
                    if((handle = GetWindowHandle(process, Settings.MainTitle)) <= 0){
                        // A title match with no resolvable handle retries at once, without
                        // sleeping or charging the wait budget.
                        continue;
                    }
                    SendMessage(handle, msg);
                    break;
                } else{
                    System.Threading.Thread.Sleep(interval);
                    waitTime -= interval;
                }
            }
            //起動、通知終了でなくてはならない
            return true;
        }

        /// <summary>
        /// 通常起動用
        /// </summary>
        /// <param name="process"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool NormalRun(Process process, String msg){
            //メッセージポスト終了待ち
            int waitTime = Const.PROCESS_WAIT_TIMEOUT;
            int interval = 100;
            int handle;
            // Same steps as FirstRun: refetch, timeout check, then send once the main title
            // appears.
            while (true){
                //プロセスの維持チェック
                if((process = GetProcess(process)) == null){
                    //正常終了時はメッセージをポストしない
                    return false;
                }
                //タイムアウト
                if(0 > waitTime){
                    return true;
                }
                if(process.MainWindowTitle == Settings.MainTitle){
                    if((handle = GetWindowHandle(process, Settings.MainTitle)) <= 0){
                        continue;
                    }
                    SendMessage(handle, msg);
                    break;
                } else {
                    System.Threading.Thread.Sleep(interval);
                    waitTime -= interval;
                }
            }
            //起動、通知終了でなくてはならない
            return true;
        }

        /// <summary>
        /// プロパティウィザード起動用
        /// </summary>
        /// <param name="process"></param>
        /// <returns></returns>
        private bool WizardRun(Process process){
            //メッセージポスト終了待ち
            int waitTime = Const.PROCESS_WAIT_TIMEOUT;
            int interval = 100;
            while (true){
                //プロセスの維持チェック
                if((process = GetProcess(process)) == null){
                    //正常終了時はメッセージをポストしない
                    return false;
                }
                //タイムアウト
                if(0 > waitTime){
                    return true;
                }
                //同名プロセスが起動している場合はプロパティウィザードを起動しない
                if(process.MainWindowTitle == Settings.MainTitle){
                    // Blocks until the user closes the warning, then reports true.
                    MessageBox.Show("TG Driver起動中はプロパティウィザードを使用できません。\n\nTG Driverの[プロパティ]ボタンを押してプロパティを変更してください。", "TG Driver ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return true;
                //既にタイトル表示面は存在しているため起動する必要なし
                } else if (IsWizardTitle(process.MainWindowTitle)){
                    return true;
                } else {
                    // Neither title is showing yet; wait 100 ms and retry until the budget goes
                    // below zero.
                    System.Threading.Thread.Sleep(interval);
                    waitTime -= interval;
                }
            }
        }
     
        /// <summary>
        /// プロセスの維持チェック
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
		private Process GetProcess(Process target){
			// Lookup is by name and then by Id, so null means no process with this name still
			// holds that Id.
			Process[] procs = Process.GetProcessesByName(target.ProcessName);
			foreach (Process proc in procs) {
				if(proc.Id == target.Id) {
					return proc;
				}
			}
            return null;
		}

        /// <summary>
        /// プロパティウィザード用タイトルのチェック
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool IsWizardTitle(String str){
            // A null title falls through to default and yields false.
            switch (str){
                case Const.WIZARD_TITLE.START:
                case Const.WIZARD_TITLE.USER:
                case Const.WIZARD_TITLE.MAIL:
                case Const.WIZARD_TITLE.CONNECTION:
                case Const.WIZARD_TITLE.LOG:
                case Const.WIZARD_TITLE.COMPLETE:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// window handle の取得
        /// </summary>
        /// <param name="process"></param>
        /// <param name="windowName"></param>
        private int GetWindowHandle(Process process, String windowName){
            // The class name of the process's main window is paired with the expected title so
            // FindWindow finds a top-level window matching both; if GetClassName fails, for
            // example on a zero main handle, the result is -1.
            StringBuilder classname = new StringBuilder(1024);
            int cnt;
            if((cnt = GetClassName(process.MainWindowHandle, classname, 1024)) == 0){
                Logger.Debug("ClassName 取得失敗");
                return -1;
            }
            // ToString(0, cnt) keeps only the characters GetClassName copied; a zero from
            // FindWindow is treated by callers the same as -1.
            return FindWindow(classname.ToString(0, cnt), windowName);
        }

        /// <summary>
        /// windowへのSendMessege呼び出し
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="msg"></param>
        private void SendMessage(int hWnd, String msg) {
            //通知したい文字列
            Logger.Debug("Window 取得OK (WindowHandle=" + hWnd + ")");
            //データをコピーメモリ構造体にセットする
            COPYDATASTRUCT data = new COPYDATASTRUCT();
            // dwData carries the fixed value 1 alongside the text.
            data.dwData = (IntPtr)1;
            // lpData is sent as UTF-16, so the size is its byte count plus two for the terminating
            // zero: "\nab" gives 6 + 2 = 8.
            data.cbData = (uint)System.Text.Encoding.Unicode.GetByteCount(msg) + 2;
            data.lpData = msg;
        
            try{
                // StructureToPtr copies the struct into unmanaged memory, marshalling lpData as
                // the struct's layout defines; false is passed because the block is new and holds
                // nothing to release.
                IntPtr iptrData = Marshal.AllocCoTaskMem(Marshal.SizeOf(data));
                Marshal.StructureToPtr(data, iptrData, false); 	// Structure を PTR に変換する

                Logger.Debug("SendMessage (WM_COPYDATA)");
                // SendMessage waits until the receiver has processed the message, so the block is
                // still valid while it reads the data and is freed only afterwards.
                SendMessage((IntPtr)hWnd, WM_COPYDATA, IntPtr.Zero, iptrData);
                // DestroyStructure releases what StructureToPtr allocated for the fields before
                // the block itself is freed.
                Marshal.DestroyStructure(iptrData, typeof(COPYDATASTRUCT));
                Marshal.FreeCoTaskMem(iptrData);
                // Restore comes before the foreground call so that a minimized window is shown
                // again.
                SendMessage((IntPtr)hWnd, WM_SYSCOMMAND, (IntPtr)SC_RESTORE, IntPtr.Zero);
                SetForegroundWindow((IntPtr)hWnd);
            }catch (Exception e){
                // Errors are only logged; the calling routine still returns true.
                Logger.Debug(e.StackTrace);
            }
        }
    }
}
