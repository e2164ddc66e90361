/*
 * Runs a hidden tray application that watches audio devices, a Bluetooth headset link and call
 * events from helper processes, and lets the user pick the audio device used for calls. Main
 * checks the account and the machine, allows one instance, and then builds the hidden form. The
 * form's constructor loads settings from the current user's registry, builds the tray menu and
 * starts device notification. Window messages drive most of the work: WndProc handles hotkeys,
 * close and show-bar requests, and WM_COPYDATA call events, and passes call updates to worker
 * threads. ShowMyDeviceInfo is the shared refresh step that rebuilds the device list, the menu and
 * the Bluetooth object, and CloseVCM undoes the audio switch and registry changes before exit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Management;
using Microsoft.Win32;
using System.IO; 
using System.Threading;
using System.Resources;
using System.Globalization;
using System.Text;
using System.Reflection;
using System.Security.Principal; 
using Alririo.Empowering.Windows.Forms;
using AlririoControl;
using System.ComponentModel;

namespace IMVCM
{
	/// <summary>
	/// IMVCMUI 的摘要描述。
	/// </summary>
	public class IMVCMUI : System.Windows.Forms.Form
	{
		#region Windows API
		[DllImport("user32.dll")]
		public static extern bool RegisterHotKey
            (IntPtr hWnd, int id, int fsModifiers, int vlc);
		/// <summary>
		/// WndProc compares the wParam of this message with IMControlHotkeyCode and
		/// AudioSwitchHotkeyCode, the ids loaded from preferences in IMVCMUIInitialization.
		/// </summary>
		public const int WM_HOTKEY=0x0312; 
 
		[DllImport("user32.dll")]
		private static extern IntPtr FindWindow(IntPtr sClassName, string sWindowTitle);
		
		[DllImport("user32.dll")]
		private static extern int SetForegroundWindow(IntPtr hwnd);
		
		[DllImport("user32.dll")]
		private static extern IntPtr PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        private static extern bool SetWindowText(IntPtr hWnd, string WindowCaption);
		
		[DllImport("user32.dll")]
		private static extern Boolean IsIconic(IntPtr hWnd);
		
		[DllImport("user32.dll")]
		private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

		public const int WM_COPYDATA = 0x4A;
		/// <summary>
		/// Used by CloseVCM with WM_COPYDATA. SendMessage returns only after the target window has
		/// handled the message, so the struct passed by ref stays valid for the whole exchange.
		/// </summary>
		[DllImport("user32.dll")] 
        private static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, ref CopyDataStruct lParam);
			
        /// <summary>
        /// Signature used with Control.Invoke so that updateBluetoothCenterUIControl runs on the
        /// thread that owns this form, whichever thread raised the device or Bluetooth event.
        /// </summary>
        public delegate void UIStatusUpdateWithParamsCallback(Control updateControl, string updateProperty, Object updates);

		public const int WM_CLOSE = 0x0010;
		/// <summary>
		/// Kept in a static field so the named mutex stays referenced for the life of the process
		/// once SingleInstance has created it.
		/// </summary>
		private static Mutex mutex = null;
		/// <summary>
		/// Returns true when this process owns the named mutex. The mutex is created with initial
		/// ownership, so in the first process WaitOne(0) succeeds at once because the calling
		/// thread already owns it. In a second process WaitOne(0) fails without waiting. That
		/// process then looks up the running instance by the window title Main assigns, posts
		/// message 0x4000 to it and returns false so that Main exits. An exception while creating
		/// the mutex also yields false.
		/// </summary>
		public static bool SingleInstance()
		{
			string appGUID = "TalroVel9308412";

			try
			{
				mutex = new Mutex(true, appGUID);
			}
			catch
			{
				return false;
			}
			if (mutex.WaitOne(0, false))
				return true;
			else
			{
				IntPtr hWndMain;
				hWndMain = FindWindow(IntPtr.Zero, "Alririo Voice Connection Manager");	
				if(hWndMain != IntPtr.Zero)
				{
					// Ask the running instance to show its info bar
					PostMessage(hWndMain, 0x4000, 0, 0);
				}
			}			  
			return false;
	    }
		#endregion

		/// <summary>
		/// 設計工具所需的變數。
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Created and disposed by ShowMyDeviceInfo, and null while no ready headset is set up, so
		/// the message and hotkey handlers test it before use.
		/// </summary>
		public Bluetooth alririoBTDevice;
		public Handler SoundDeviceEventNotification = new Handler();
		public System.Windows.Forms.NotifyIcon IMVCMUINotifyIcon = new NotifyIcon();
		
		public NotifyIconBalloon IMVCMUINotifyIconBalloon = new NotifyIconBalloon();
		public Alririo.Empowering.Windows.Forms.ContextMenuStrip IMVCMUIContextMenu = new Alririo.Empowering.Windows.Forms.ContextMenuStrip();
		
		public AlririoInfoBar infoBar = new AlririoInfoBar();
		public ToolStripMenuItem bluetoothDiscovery = new ToolStripMenuItem("Bluetooth Headset Connection Center ... ");
		public ToolStripMenuItem IMVCMControl = new ToolStripMenuItem("TalroVel");
		public ToolStripMenuItem Exit = new ToolStripMenuItem("Exit");
		public ToolStripMenuItem myAudioDevice = new ToolStripMenuItem("External Audio Device");
		public ToolStripMenuItem Preference = new ToolStripMenuItem("Preferences ... ");
		public ToolStripMenuItem IMVCMinforBar = new ToolStripMenuItem("Open TalroVel Info Bar");
		public ToolStripMenuItem IMVCMHelp = new ToolStripMenuItem("Help");
		public ToolStripMenuItem About = new ToolStripMenuItem("About");

		/// <summary>
		/// Device list behind the audio device submenu, rebuilt by ShowMyDeviceInfo. When a default
		/// device name is stored, index 0 holds that device, marked Enable if present and Disable
		/// if absent, and present USB devices follow. Menu item i in myAudioDevice matches entry i
		/// here, and AudioDevice_Click relies on that.
		/// </summary>
		public ArrayList AudioDeviceArray = new ArrayList();
		public string DefaultBTDeviceAddr = "";
		public string DefaultAudioDeviceID = "";
		public string DefaultAudioDeviceName = "";
		/// <summary>
		/// Device treated as in use for calls. ShowMyDeviceInfo resets it to the system device
		/// whenever no audio switch is active, and Removal compares removed devices against it.
		/// </summary>
		public string CurrentUsedAudioDeviceID = "";
		public string CurrentUsedAudioDeviceName = "";
		/// <summary>
		/// Set by ShowMyDeviceInfo from a present device whose name contains the substring in that
		/// method. It is not cleared between refreshes, so it keeps the last match when no such
		/// device is found.
		/// </summary>
		public string SystemAudioDeviceID = "";
		public string SystemAudioDeviceName = "";

	    public int AudioSwitchHotkeyCode;
		/// <summary>
		/// Tick count of the last accepted call-control hotkey press. It starts at type
		/// initialization, so a press within 1.5 seconds of that moment is ignored as well.
		/// </summary>
		public static long LastHotkeyPressTick = DateTime.Now.Ticks;

		public PreferenceUI PreferenceUI;
		public BluetoothCenterUI BluetoothCenterUI;

		public IMCallControl VoIPCallControl;
		
		/// <summary>
		/// Cleared at the end of IMVCMUIInitialization.
		/// </summary>
		public bool InitialFlag = true;
		public bool IMVCMEnable;
		public bool INFOBARDefaultVisible;
		public int BluetoothStackStatus;
		public bool BluetoothConnectionStatus;
		/// <summary>
		/// Makes calls to ShowMyDeviceInfo from different threads run one at a time. The mutex is
		/// released at the end of that method.
		/// </summary>
		private Mutex ShowMyDeviceInfoMutex = new Mutex();
		private System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		/// <summary>
		/// Localized menu, balloon and message strings. The resources field below supplies the
		/// icons.
		/// </summary>
		public ResourceManager multiLanguage = new ResourceManager("IMVCM.LanguageResources.IMVCMUI", typeof(IMVCMUI).Assembly);
		private ResourceManager resources = new ResourceManager(typeof(IMVCMUI));
		public AboutUI about;
		public int IMControlHotkeyCode;
		/// <summary>
		/// Set only by Exit_Click, before cleanup. Once it is set, WndProc skips CloseVCM on
		/// WM_CLOSE and Main skips its final Close, so the Exit path runs the cleanup a single
		/// time.
		/// </summary>
		private static bool bCloseVCM = false;
		
		public IMVCMUI()
		{
		 
			// The form title set here is the one that SingleInstance in a second process searches
			// for. Main sets the same title again after construction.
			InitializeComponent();
			
			// Later resource lookups that use the thread's UI culture follow the regional culture.
			// The lookups in this class also pass that culture explicitly.
			Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentCulture;

			// A stored IMVCMEnable or INFOBARDefaultVisible value that bool.Parse rejects throws
			// from here to Main's catch, which shows the message and returns.
			IMVCMUIInitialization();
		 
		}

		/// <summary>
		/// 清除任何使用中的資源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器修改
		/// 這個方法的內容。
		/// </summary>
		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(IMVCMUI));
			this.SuspendLayout();
			// 
			// IMVCMUI
			// 
			this.Text = "Alririo Voice Connection Manager";
			this.ShowInTaskbar = false;
			this.Visible = false;
			this.Font = new System.Drawing.Font("Arial", 11.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("ico_IMVCM-256")));
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// 應用程式的主要進入點。
		/// </summary>
		/// 
         
		[STAThread]
       
		static void Main() 
		{
			// Any exception during startup, including one raised inside the form constructor, ends
			// here with an error box and a normal return.
			try
            {
                
                // Guest accounts get a localized warning and no tray application.
                WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                if (!principal.IsInRole(WindowsBuiltInRole.Guest))
                {
                    bool IsAlririoMachine = false;
                    bool IsAlririoMachineRead = false;
                    
                    RegistryKey xkey = Registry.CurrentUser;
                    
                    // The machine check is cached under HKCU. The WMI manufacturer query runs only
                    // when no IsAlririoMachine value has been stored yet.
                    if (xkey.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM") != null && xkey.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").GetValue("IsAlririoMachine") != null)
                    {
                        // A stored value that is not "True" or "False" makes bool.Parse throw. The
                        // outer catch then shows the error and ends Main.
                        IsAlririoMachine = bool.Parse(xkey.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").GetValue("IsAlririoMachine").ToString());
                        IsAlririoMachineRead = true;
                    }

                    if (!IsAlririoMachineRead)
                    {
                        IsAlririoMachineRead = true;
                        IsAlririoMachine = false;

                        // Checks each Win32_ComputerSystem result. The manufacturer is lower-cased
                        // before the search, so any capitalisation of the expected name matches.
                        WqlObjectQuery objGetModel = new WqlObjectQuery("select * from Win32_ComputerSystem");
                        ManagementObjectSearcher objSearchModel = new ManagementObjectSearcher(objGetModel);


                        foreach (ManagementObject obj in objSearchModel.Get())
                            if ((obj["Manufacturer"].ToString().ToLower()).IndexOf("alririo") != -1)
                            {
                                IsAlririoMachine = true;
                                break;
                            }   
                        
                        // The result is stored even when it is false. A machine that fails the
                        // check once keeps failing without a new WMI query until the stored value
                        // is removed.
                        xkey.CreateSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").SetValue("IsAlririoMachine", IsAlririoMachine);
                    }

                    if (IsAlririoMachine)
                    {
                        
                        if (SingleInstance())
                        {
                            // This step applies only to a 64-bit process. A running TalroVelProxy
                            // is killed, and if none is running the bundled one is started.
                            if (IntPtr.Size == 8)
                            {
                                // Only the first process found is killed, and a failure to kill it
                                // is ignored.
                                Process[] xprocess;
                                xprocess = Process.GetProcessesByName("TalroVelProxy");
                                if (xprocess.Length > 0)
                                {
                                    try
                                    {
                                        xprocess[0].Kill();             
                                    }
                                    catch (Exception)
                                    {
                                         
                                    }
                                }
                                else
                                {
                                    FileInfo xProcessFile = new FileInfo(System.Windows.Forms.Application.StartupPath + "\\TalroVelProxy.exe");
                                    if (xProcessFile.Exists)
                                    {
                                        Process.Start(xProcessFile.FullName);
                                    }
                                }
                            }                        
                            // The form is not shown here. Its window receives the hotkey,
                            // copy-data and close messages that WndProc handles.
                            IMVCMUI IMVCMUI = new IMVCMUI();
                            IMVCMUI.Text = "Alririo Voice Connection Manager";
                            IMVCMUI.ShowInTaskbar = false;
                            IMVCMUI.Size = new Size(0, 0);
                            // Run is called without a form, so the loop keeps going after this
                            // window is hidden or closed. It ends only when Application.Exit is
                            // called, which Exit_Click and the WM_CLOSE branch do.
                            System.Windows.Forms.Application.Run();
                             
                            // Close runs only when the loop did not end through Exit_Click.
                            if (!bCloseVCM)
                            {
                                IMVCMUI.Close();
                            }

                            // After shutdown, the first process with the name in code is killed as
                            // well.
                            if (Process.GetProcessesByName("TalroVel").Length > 0)
                            {

                                Process.GetProcessesByName("TalroVel")[0].Kill();
                            }
                        }
                    }
                    else
                    {
                        // Machines that fail the manufacturer check get a localized warning and no
                        // tray application.
                        System.Resources.ResourceManager multiLanguage = new ResourceManager("IMVCM.LanguageResources.IMVCMUI", typeof(IMVCMUI).Assembly);
                        MessageBox.Show(multiLanguage.GetString("MessageAlririoOnly", CultureInfo.CurrentCulture), "TalroVel", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
                else
                {
                    System.Resources.ResourceManager multiLanguage = new ResourceManager("IMVCM.LanguageResources.IMVCMUI", typeof(IMVCMUI).Assembly);
                    MessageBox.Show(multiLanguage.GetString("MessageGuestAccount", CultureInfo.CurrentCulture), "TalroVel", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "TalroVel", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
          
		}
		
		/// <summary>
		/// Dispatches the messages this hidden window receives. Every branch falls through to
		/// base.WndProc at the end, so default processing still happens after the custom handling,
		/// WM_CLOSE included.
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			 
			if (m.Msg == WM_HOTKEY)
			{
			  
				{
                    // Both hotkeys are ignored while call control is disabled.
                    if (IMVCMEnable)
                    {
                        if (m.WParam.ToInt32() == IMControlHotkeyCode)
                        {
                            // Elapsed seconds since the last accepted press. A press 0.8 s after
                            // the last one does nothing, while one 2 s later calls
                            // AutomaticCallControl and restarts the timer. A negative value, which
                            // comes from a clock set back, is accepted so the hotkey does not stay
                            // dead.
                            double LastHotkeyPressTickFromNow = TimeSpan.FromTicks(DateTime.Now.Ticks - LastHotkeyPressTick).TotalSeconds;
                            if (LastHotkeyPressTickFromNow > 1.5 || LastHotkeyPressTickFromNow < 0)
                            {

                                VoIPCallControl.AutomaticCallControl();
                                LastHotkeyPressTick = DateTime.Now.Ticks;
                            }
                        }
                        else if (m.WParam.ToInt32() == AudioSwitchHotkeyCode)
                        {
                            // Only entry 0 is considered, and the ID check below makes sure it is
                            // the stored default rather than a USB entry. If the default is
                            // present, the hotkey toggles: mode 1 when no switch is active and
                            // mode 2 when one is. If the default is absent, the hotkey can only
                            // end an active switch with mode 2.
                            if (AudioDeviceArray.Count > 0)
                            {
                                Audio xAudio = (Audio)AudioDeviceArray[0];
                                if (xAudio.Status == "Enable")
                                {
                                    if (xAudio.ID == DefaultAudioDeviceID)
                                    {
                                        if (!VoIPCallControl.IsAudioSwitch)
                                        {
                                            VoIPCallControl.AudioSwitch(1, xAudio.ID, xAudio.Name);
                                        }
                                        else
                                        {
                                            VoIPCallControl.AudioSwitch(2, xAudio.ID, xAudio.Name);
                                        }
                                    }
                                }
                                else
                                {
                                    if (VoIPCallControl.IsAudioSwitch)
                                    {
                                        VoIPCallControl.AudioSwitch(2, xAudio.ID, xAudio.Name);
                                    }
                                }
                            }
                            else
                            {
                                // With an empty device list, the Bluetooth headset is used only to
                                // end an active switch. This needs Bluetooth discovery enabled and
                                // the Bluetooth object to exist.
                                if (bluetoothDiscovery.Enabled && alririoBTDevice != null)
                                {
                                    if (VoIPCallControl.IsAudioSwitch)
                                    {
                                        VoIPCallControl.AudioSwitch(2, alririoBTDevice.bluetoothAudioDeviceID, alririoBTDevice.DefaultDeviceName);
                                    }
                                }
                            }
                        }
                    }
				}
			}
			else if (m.Msg == WM_CLOSE)
			{
                // A WM_CLOSE from outside, such as the Close call at the end of Main, runs cleanup
                // and stops the message loop unless Exit_Click already did so.
                if (!bCloseVCM)
                {
                    CloseVCM();
                    System.Windows.Forms.Application.Exit();
                }
			}
			else if (m.Msg == 0x4000)
			{
                // Message 0x4000 is the one SingleInstance posts from a second launch. The bar is
                // shown only while call control is enabled.
                if (IMVCMEnable)
                {
                    if (infoBar != null)
                    {
                        this.infoBar.Visible = true;
                    }
                }
			}
			else if (m.Msg == WM_COPYDATA)
			{ 
			 
				// The sender is identified by comparing wParam with the handle of the window
				// currently titled "Alririo Video Chat". When no such window exists, FindWindow
				// returns zero, so only a zero wParam would match.
				if (m.WParam == FindWindow(IntPtr.Zero, "Alririo Video Chat"))
				{

					 
                    // lpData is read as text: an address, optionally followed by a comma and a
                    // window handle in hexadecimal.
                    CopyDataStruct mystr = (CopyDataStruct) m.GetLParam(typeof(CopyDataStruct));

					IntPtr MSNWindow = IntPtr.Zero;
					string readmystr = mystr.lpData;
 
					if (readmystr.IndexOf(',') != -1)
					{
						MSNWindow = (IntPtr)int.Parse(readmystr.Substring(readmystr.IndexOf(',') + 1), System.Globalization.NumberStyles.HexNumber);
						readmystr = readmystr.Substring(0, readmystr.IndexOf(','));
					}

					// Payloads without '@' are dropped.
					if (readmystr.IndexOf('@') != -1)
					{
						// dwData selects the status passed to updateCallStatus: 1 and 2 give
						// Ringing, 3 Cancel, 4 Inprogress, 5 and 6 Finish, and 7
						// StartVoiceConversation. Each case passes the address, status, parsed
						// handle and this window's handle to a new thread, so the status update
						// runs off the UI thread. Other values are ignored.
						switch ((int)mystr.dwData)
						{
							case 1:
								object[] Video1 ={ readmystr, "Ringing", MSNWindow, this.Handle};
								Thread VideoThread1 = new Thread(new ParameterizedThreadStart(VoIPCallControl.EVCController.updateCallStatus));
								VideoThread1.Start(Video1);
								break;				
							case 2:
								object[] Video2 ={ readmystr, "Ringing", MSNWindow, this.Handle };
								Thread VideoThread2 = new Thread(new ParameterizedThreadStart(VoIPCallControl.EVCController.updateCallStatus));
								VideoThread2.Start(Video2);
								break;
							case 3:
								object[] Video3 ={ readmystr, "Cancel", MSNWindow, this.Handle };
								Thread VideoThread3 = new Thread(new ParameterizedThreadStart(VoIPCallControl.EVCController.updateCallStatus));
								VideoThread3.Start(Video3);
								break;
							case 4:
								object[] Video4 ={ readmystr, "Inprogress", MSNWindow, this.Handle };
								Thread VideoThread4 = new Thread(new ParameterizedThreadStart(VoIPCallControl.EVCController.updateCallStatus));
								VideoThread4.Start(Video4);
								break;
							case 5:
								object[] Video5 ={ readmystr, "Finish", MSNWindow, this.Handle };
								Thread VideoThread5 = new Thread(new ParameterizedThreadStart(VoIPCallControl.EVCController.updateCallStatus));
								VideoThread5.Start(Video5);
								break;
							case 6:
								object[] Video6 ={ readmystr, "Finish", MSNWindow, this.Handle };
								Thread VideoThread6 = new Thread(new ParameterizedThreadStart(VoIPCallControl.EVCController.updateCallStatus));
								VideoThread6.Start(Video6);
								break;
							case 7:
								// This sleep runs on the UI thread while the sender waits in
								// SendMessage, and it delays the StartVoiceConversation update by
								// half a second.
								Thread.Sleep(500);
								object[] Video7 ={ readmystr, "StartVoiceConversation", MSNWindow, this.Handle };
								Thread VideoThread7 = new Thread(new ParameterizedThreadStart(VoIPCallControl.EVCController.updateCallStatus));
								VideoThread7.Start(Video7);
								break;
						}
					}
					  
					 
				}
				else if (m.WParam == FindWindow(IntPtr.Zero, "ACP2HID") && alririoBTDevice != null) //from ACP2HID
				{
                    // Messages from the helper window found by title. This branch requires the
                    // Bluetooth object to exist.
                    CopyDataStruct mystr = (CopyDataStruct) m.GetLParam(typeof(CopyDataStruct));
					switch ((int)mystr.dwData)
					{
						// Code 19 with "enabled" re-applies the tray icon from the headset's
						// ConnectFlag: connected maps to status 0, the connected icon, and
						// otherwise status 1 is used. "disabled" and any other text do nothing.
						case 19:
							string status = mystr.lpData;
							if (status == "enabled")
							{
								if (alririoBTDevice != null && alririoBTDevice.ConnectFlag)
								{
									alririoBTDevice_OnBTHeadsetConnectStatusChange(0);
								}
								else if (alririoBTDevice != null && !alririoBTDevice.ConnectFlag)
								{
									alririoBTDevice_OnBTHeadsetConnectStatusChange(1);
								}
							}
							else if (status == "disabled")
							{
							}
							break;
						// Code 21 carries a button name. Every action is logged. ok_button and
						// cancel_button are forwarded to the Bluetooth object's handler on a new
						// thread as a one-element array.
						case 21:
							string action = mystr.lpData;
							if (alririoBTDevice != null)
							{
								alririoBTDevice.LogToFile("receive ok button");
							}
							if (action == "ok_button")
							{
								object[] FuncArg = { "ok_button" };
								if (alririoBTDevice != null)
								{
									Thread BTAudioService_AudioServiceDataReceived_cp2_Thread = new Thread(new ParameterizedThreadStart(alririoBTDevice.m_BTAudioService_AudioServiceDataReceived_cp2));
									BTAudioService_AudioServiceDataReceived_cp2_Thread.Start(FuncArg);
								}
							}
							else if (action == "cancel_button")
							{
								if (alririoBTDevice != null)
								{
									alririoBTDevice.LogToFile("receive cancel button");
								}
								object[] FuncArg = { "cancel_button" };
								if (alririoBTDevice != null)
								{
									Thread BTAudioService_AudioServiceDataReceived_cp2_Thread = new Thread(new ParameterizedThreadStart(alririoBTDevice.m_BTAudioService_AudioServiceDataReceived_cp2));
									BTAudioService_AudioServiceDataReceived_cp2_Thread.Start(FuncArg);
								}
							}
							break;
					}
				}
				else if ((int)(m.WParam) == 1111 && VoIPCallControl.MSNController!=null)
				{
					// Payload from the sender identified by a wParam of 1111. A non-empty lpData
					// is split on commas and read in order as recipient, sender, session id, call
					// modality and data group. An empty payload leaves all of these empty.
					string dataGroup, toWho, fromWho, sessionID, CallModalityType, status;
					CopyDataStruct mystr = (CopyDataStruct)m.GetLParam(typeof(CopyDataStruct));
					string SrcData=mystr.lpData;
					toWho = "";
					fromWho = "";
					sessionID = "";
					CallModalityType="";
					status = "";
					dataGroup = "";
					if (SrcData != "")
					{
						string[] arr = SrcData.Split(',');
						toWho = arr[0];
						fromWho = arr[1];
						sessionID= arr[2];
						CallModalityType= arr[3];
						status = "";
						dataGroup = arr[4];
					}



					// Each code builds the handler's argument array in the order event name,
					// party, session id, data group, modality and status, then starts the handler
					// on a new thread. Incoming events report the sender and outgoing or accept
					// events report the recipient. Code 0x09 is only logged.
					switch ((int)mystr.dwData)
					{
						case 0x01:
							//notify ui incoming voice call  
							LogToFile("0x01");
							CallModalityType="IncomingCall";
							dataGroup = "VoiceConversation";
							status = "Ringing";
							fromWho = fromWho.Replace("sip:", "");

							object[] Session1 ={ "VoiceInvitaion", fromWho,  sessionID,   dataGroup,  CallModalityType,  status };
							Thread MSNWSThread1 = new Thread(new ParameterizedThreadStart(VoIPCallControl.MSNController.HandleMSNCall));
							MSNWSThread1.Start(Session1);

							break;
						case 0x02:
							//notify ui incoming video call   

							LogToFile("0x02");
							CallModalityType = "IncomingCall";
							status = "Ringing"; 

							object[] Session2 ={ "VideoInvitaion", fromWho, sessionID, dataGroup, CallModalityType, status};
							Thread MSNWSThread2 = new Thread(new ParameterizedThreadStart(VoIPCallControl.MSNController.HandleMSNCall));
							MSNWSThread2.Start(Session2);

							break;
						case 0x03:
							//notify ui outgoing voice call    
							LogToFile("0x03");
							CallModalityType = "OutgoingCall";
							status = "Inprogress";
							dataGroup = "VoiceConversation";
							// The same prefix is removed from the recipient for outgoing voice
							// calls.
							toWho = toWho.Replace("sip:", "");
							 
							object[] Session3 ={ "VoiceInvitee", toWho, sessionID, dataGroup, CallModalityType, status};
							Thread MSNWSThread3 = new Thread(new ParameterizedThreadStart(VoIPCallControl.MSNController.HandleMSNCall));
							MSNWSThread3.Start(Session3);

							break;
						case 0x04:
							//notify ui outgoing video call    
							LogToFile("0x04");
							CallModalityType = "OutgoingCall";
							status = "Inprogress";
							 
							object[] Session4 ={ "VideoInvitee", toWho, sessionID, dataGroup, CallModalityType, status};
							Thread MSNWSThread4 = new Thread(new ParameterizedThreadStart(VoIPCallControl.MSNController.HandleMSNCall));
							MSNWSThread4.Start(Session4);

							break;
						case 0x05:

							LogToFile("0x05");
							//notify ui accept voice conversation  
							status = "Inprogress";
							object[] Session5 ={ "AcceptVoiceInvitation", toWho, sessionID, dataGroup, CallModalityType, status};
							Thread MSNWSThread5 = new Thread(new ParameterizedThreadStart(VoIPCallControl.MSNController.HandleMSNCall));
							MSNWSThread5.Start(Session5);

							break;
						case 0x06:

							LogToFile("0x06");
							CallModalityType = "OutgoingCall";
							//notify ui accept video conversation   
							status = "Inprogress";
							object[] Session6 ={ "AcceptVideoInvitation", toWho, sessionID, dataGroup, CallModalityType, status };
							Thread MSNWSThread6 = new Thread(new ParameterizedThreadStart(VoIPCallControl.MSNController.HandleMSNCall));
							MSNWSThread6.Start(Session6);

							break;
						case 0x07:
							LogToFile("0x07");

							//notify ui hangoff conversation message
							status = "RemoveCall";
							LogToFile(" i am call id :" + sessionID);

							// The modality field from the payload picks the party: the sender for
							// incoming calls and the recipient for anything else.
							if (CallModalityType == "IncomingCall")
							{
								object[] Session7 ={ "HangoffVoiceInvitaion", fromWho, sessionID, dataGroup, CallModalityType, status };
								Thread MSNWSThread7 = new Thread(new ParameterizedThreadStart(VoIPCallControl.MSNController.HandleMSNCall));
								MSNWSThread7.Start(Session7);

							}
							else
							{
								object[] Session7 ={ "HangoffVoiceInvitaion", toWho, sessionID, dataGroup, CallModalityType, status };
								Thread MSNWSThread7 = new Thread(new ParameterizedThreadStart(VoIPCallControl.MSNController.HandleMSNCall));
								MSNWSThread7.Start(Session7);
							}

							 
							break;
						case 0x08:
							 
							LogToFile("0x08"); 
							status = "RemoveCall";
							// The video hang-up picks its party the same way as code 0x07.
							if (CallModalityType == "IncomingCall")
							{
								object[] Session8 ={ "HangoffVideoInvitaion", fromWho, sessionID, dataGroup, CallModalityType, status };
								Thread MSNWSThread8 = new Thread(new ParameterizedThreadStart(VoIPCallControl.MSNController.HandleMSNCall));
								MSNWSThread8.Start(Session8);
							}
							else
							{
								object[] Session8 ={ "HangoffVideoInvitaion", toWho, sessionID, dataGroup, CallModalityType, status };
								Thread MSNWSThread8 = new Thread(new ParameterizedThreadStart(VoIPCallControl.MSNController.HandleMSNCall));
								MSNWSThread8.Start(Session8);
							}

							break;
						case 0x09:

							LogToFile("0x09");
							break;
					}

				}
			}
        
			base.WndProc(ref m);
		}

		/// <summary>
		/// Appends a time-stamped line to the log file under the roaming application data folder,
		/// and creates the folder when it is missing.
		/// </summary>
		public void LogToFile(string message) {
			RegistryKey xRegistryKey = Registry.CurrentUser;
            if (xRegistryKey.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM\\Log") != null && xRegistryKey.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM\\Log").GetValue("TalroVelLog") != null)
            {
                // Logging is enabled only by the presence of the TalroVelLog value, whatever its
                // content. Write failures are ignored.
                string xAppPath = System.Environment.GetEnvironmentVariable("appdata");
                string xFileName = "\\Alririo\\TalroVel";
                try
                {
                    if (!Directory.Exists(xAppPath + xFileName))
                    {
                        Directory.CreateDirectory(xAppPath + xFileName);
                    }
                    xFileName = xAppPath + xFileName + "\\AlririoVCMlog.txt";
                    // The file is opened in append mode and closed after each line, so every call
                    // reopens it.
                    StreamWriter xsw = new StreamWriter(xFileName, true);
                    xsw.WriteLine(DateTime.Now + "     " + message);
                    xsw.Close();
                }
                catch (System.Exception)
                {
                }
            }
		}

		/// <summary>
		/// Called by the device notification handler when devices appear. The refresh is marshalled
		/// to the form's thread through Invoke. The context menu is closed so that it rebuilds the
		/// list through its Opened handler the next time it opens.
		/// </summary>
		public void Arrival(AudioCollection arrival)

		{
			if(arrival.Count>0)
			{
				object[] FuncArg = new object[] { null, "ContextMenuUpdate", null };
				
                
                this.Invoke(new UIStatusUpdateWithParamsCallback(updateBluetoothCenterUIControl), FuncArg);
				IMVCMUIContextMenu.Close();
			}
			 
		}

		/// <summary>
		/// Reacts to removed devices only while call control is enabled, then refreshes the menu
		/// the same way Arrival does.
		/// </summary>
		public void Removal(AudioCollection removal)

		{

			if (removal.Count > 0 && IMVCMEnable)
			{
				// The cases are tested in order and one applies per device. A removed
				// headset-profile device that is in use ends the switch with mode 2. A removed
				// non-default device in use falls back to the default with mode 1 if the default
				// is listed, and otherwise uses mode 2. A removed default while another device is
				// in use only warns and points the in-use fields at the system device. A removed
				// default that is in use ends the switch. Example: with U in use and D as the
				// default, removing U while D is listed calls AudioSwitch(1, D, name).
				foreach (Audio Device in removal)
				{
                    // if BTHFONLY device is removed then switch to built-in device
                    if (CurrentUsedAudioDeviceID == Device.ID && Device.ID.IndexOf("BTHENUM\\{24DF01A9-3E4F-4C9F-9F66-5AA8AB14F8F4}") != -1)
                    {
                        VoIPCallControl.AudioSwitch(2, Device.ID, Device.Name);
                    }
                    else if (CurrentUsedAudioDeviceID != DefaultAudioDeviceID && Device.ID == CurrentUsedAudioDeviceID)
					{
						// IsAudioDeviceExist matches IDs only, so the stored default counts here
						// even when its entry is marked Disable.
						if (IsAudioDeviceExist(DefaultAudioDeviceID))
						{
							VoIPCallControl.AudioSwitch(1, DefaultAudioDeviceID, DefaultAudioDeviceName);
							IMVCMUINotifyIconBalloon.ShowNotifyIconBalloon(InfoIcon.Warning, multiLanguage.GetString("IMVCMUINotifyIconBalloon_Title", culture), multiLanguage.GetString("IMVCMUINotifyIconBalloon_Message1", culture), 1000);
						}
						else
						{
							VoIPCallControl.AudioSwitch(2, Device.ID, Device.Name);
							IMVCMUINotifyIconBalloon.ShowNotifyIconBalloon(InfoIcon.Warning, multiLanguage.GetString("IMVCMUINotifyIconBalloon_Title", culture), multiLanguage.GetString("IMVCMUINotifyIconBalloon_Message1", culture), 1000);
						}
					}
					else if (CurrentUsedAudioDeviceID != DefaultAudioDeviceID && Device.ID == DefaultAudioDeviceID)
					{
						IMVCMUINotifyIconBalloon.ShowNotifyIconBalloon(InfoIcon.Warning, multiLanguage.GetString("IMVCMUINotifyIconBalloon_Title", culture), multiLanguage.GetString("IMVCMUINotifyIconBalloon_Message2", culture), 1000);
						CurrentUsedAudioDeviceID = SystemAudioDeviceID;
						CurrentUsedAudioDeviceName = SystemAudioDeviceName;
					}
					else if (CurrentUsedAudioDeviceID == DefaultAudioDeviceID && DefaultAudioDeviceID == Device.ID)
					{
						VoIPCallControl.AudioSwitch(2, Device.ID, Device.Name);
						IMVCMUINotifyIconBalloon.ShowNotifyIconBalloon(InfoIcon.Warning, multiLanguage.GetString("IMVCMUINotifyIconBalloon_Title", culture), multiLanguage.GetString("IMVCMUINotifyIconBalloon_Message1", culture), 1000);
					}
				}
				// The refresh runs once after the loop, on the form's thread.
				object[] FuncArg = new object[] { null, "ContextMenuUpdate", null };
                this.Invoke(new UIStatusUpdateWithParamsCallback(updateBluetoothCenterUIControl), FuncArg);
				IMVCMUIContextMenu.Close();
			}
		}

		
		/// <summary>
		/// Linear search by ID over the list that ShowMyDeviceInfo last built. The entry status is
		/// not checked.
		/// </summary>
		public bool IsAudioDeviceExist(string AudioDeviceID)
		{
			for (int i = 0; i < AudioDeviceArray.Count; i++) 
			{
				Audio xAudio = (Audio)AudioDeviceArray[i];
				if (xAudio.ID == AudioDeviceID)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Maps a device ID to the info bar text index set up in IMVCMUIInitialization: 2 for USB,
		/// 1 for Bluetooth, 0 for built-in. USB is tested first, so an ID containing both USB and
		/// BTAUDIO gives 2.
		/// </summary>
		public int GetDeviceType(string DeviceID, string DeviceName)
		{
            if (DeviceID.IndexOf("USB") != -1)
            {
                return 2; 
            }
            else if (DeviceID.IndexOf("BTAUDIO") != -1 || DeviceID.IndexOf("BTHENUM\\{24DF01A9-3E4F-4C9F-9F66-5AA8AB14F8F4}") != -1)
            {
                return 1; 
            }
            else
            {
                return 0;
			}
		}

		/// <summary>
		/// Rebuilds the device state and the tray menu from the present devices and the stored
		/// settings. When call control is enabled, it re-reads the stored default, rebuilds
		/// AudioDeviceArray and the submenu, and creates or tears down the Bluetooth object. When
		/// call control is disabled, it releases Bluetooth and disables the device items. It ends
		/// by syncing the enable check mark, the in-use device and the info bar's audio index.
		/// </summary>
		public void ShowMyDeviceInfo() 
		{
			ShowMyDeviceInfoMutex.WaitOne();
			// Empty menu texts are restored from the localized resources.
			if(myAudioDevice.Text=="")
			{
				myAudioDevice.Text = multiLanguage.GetString("MenuItem_myAudioDevice", culture);
			}

			if (bluetoothDiscovery.Text == "")
			{
				bluetoothDiscovery.Text = multiLanguage.GetString("MenuItem_bluetoothDiscovery", culture);
			}

			if(IMVCMEnable){
			myAudioDevice.DropDownItems.Clear();
						
			AudioCollection xAudioCollection = SoundDeviceEventNotification.retrieveSoundDevices();
			bool IsBTSound = false;
			string BTSoundDeviceID = "";
            
			RegistryKey xRegistryKey = Registry.CurrentUser;
            // The stored default is re-read on each call, so values written by
            // setDefaultAudioDevice take effect here. With no key or no ID value, both fields
            // become empty.
            if (xRegistryKey.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM") != null)
            {
                if (xRegistryKey.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").GetValue("DefaultAudioDeviceID") != null)
                {
                    DefaultAudioDeviceID = xRegistryKey.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").GetValue("DefaultAudioDeviceID").ToString();
                    DefaultAudioDeviceName = xRegistryKey.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").GetValue("DefaultAudioDeviceName").ToString();
                }
                else
                {
                    DefaultAudioDeviceID = "";
                    DefaultAudioDeviceName = "";
                }
            }
            else
            {
                DefaultAudioDeviceID = "";
                DefaultAudioDeviceName = "";
            }

            // Entry 0 starts as a Disable placeholder for the stored default, and the loop below
            // replaces it with an Enable entry if that device is present.
            AudioDeviceArray.Clear();		
            
            if (DefaultAudioDeviceName != "")
            {
                AudioDeviceArray.Add(new Audio(DefaultAudioDeviceName, DefaultAudioDeviceID, "", "Disable"));
            }
            
			// Each present device is classified. Bluetooth IDs record the headset ID for the
			// Bluetooth object, a name with the substring below becomes the system device, the
			// stored default flips entry 0 to Enable, and other USB IDs are appended, so a default
			// is not added twice. Example: with default USB-A stored and built-in, USB-A and USB-B
			// present, the list becomes [USB-A Enable, USB-B].
			for (int i = 0; i < xAudioCollection.Count; i++) 
			{
				// BTHENUM for BTHFONLY device
				if (xAudioCollection[i].ID.IndexOf("BTAUDIO") != -1 ||
                    xAudioCollection[i].ID.IndexOf("BTHENUM\\{24DF01A9-3E4F-4C9F-9F66-5AA8AB14F8F4}") != -1)
				{
					IsBTSound = true;
					BTSoundDeviceID = xAudioCollection[i].ID;
				}
				else if (xAudioCollection[i].Name.IndexOf("Realtek") != -1)
				{
					SystemAudioDeviceName = xAudioCollection[i].Name;
					SystemAudioDeviceID = xAudioCollection[i].ID;
				}
				if (xAudioCollection[i].ID == DefaultAudioDeviceID && DefaultAudioDeviceID!="")
				{
					AudioDeviceArray.RemoveAt(0);
					AudioDeviceArray.Insert(0, new Audio(DefaultAudioDeviceName, DefaultAudioDeviceID, "", "Enable"));	
				}
				else if (xAudioCollection[i].ID.IndexOf("USB") != -1)
				{
					AudioDeviceArray.Add(xAudioCollection[i]); 
                }
                
			}
            // The submenu is filled only after a system device has been seen. Item i is wired to
            // AudioDevice_Click, which maps it back to entry i. The default is checked, and it is
            // greyed out when absent.
            if (SystemAudioDeviceID != "")
            {

                for (int i = 0; i < AudioDeviceArray.Count; i++)
                {
                    Audio xAudio = (Audio)AudioDeviceArray[i];
                    myAudioDevice.DropDownItems.Add(xAudio.Name);
                    myAudioDevice.DropDownItems[i].Click += new EventHandler(AudioDevice_Click);
                    if (xAudio.ID == DefaultAudioDeviceID)
                    {
                        ((ToolStripMenuItem)myAudioDevice.DropDownItems[i]).Checked = true;
                        if (xAudio.Status == "Disable")
                        {
                            myAudioDevice.DropDownItems[i].Enabled = false;
                        }
                    }
                    else
                    {
                        ((ToolStripMenuItem)myAudioDevice.DropDownItems[i]).Checked = false;

                    }
                }
            }
            // Bluetooth setup needs a headset-class device among the present devices.
            if (IsBTSound && IMVCMEnable)
			{
				
				try
				{
					// The Bluetooth object is created once and kept across refreshes. Its handlers
					// are attached only at creation, so they are not added again on each refresh.
					if(alririoBTDevice==null)
					{
						alririoBTDevice = new Bluetooth();
						alririoBTDevice.alririoIMVCMUI = this;
						alririoBTDevice.VoIPCallControl = VoIPCallControl;
						alririoBTDevice.bluetoothAudioDeviceID = BTSoundDeviceID;
                        alririoBTDevice.OnBTStackStatusChange += new Bluetooth.BTStackStatusChange(alririoBTDevice_OnBTStackStatusChange);
                        alririoBTDevice.OnBTHeadsetConnectStatusChange += new Bluetooth.BTHeadsetConnectStatusChange(alririoBTDevice_OnBTHeadsetConnectStatusChange);
						
					}
					// When the local radio is ready, polling starts and the service Auto values
					// below are set to 0, and CloseVCM sets them back to 1. When the radio is not
					// ready, the Bluetooth window is closed and the object disposed.
					if (alririoBTDevice.m_BTDeviceConf.IsLocalDeviceReady())
					{
						alririoBTDevice.StartPolling();
						alririoBTDevice.bluetoothEnable = true;
                        // Disable Headset/Hands Free Profile
                        RegistryKey xRegistryKey2 = Registry.CurrentUser;
                        // headset
                        xRegistryKey2.CreateSubKey("Software\\Widcomm\\BtConfig\\Services\\0008").SetValue("Auto", 0);
                        // hands free
                        xRegistryKey2.CreateSubKey("Software\\Widcomm\\BtConfig\\Services\\0009").SetValue("Auto", 0);
						bluetoothDiscovery.Enabled = true;
						bluetoothDiscovery.Text = multiLanguage.GetString("MenuItem_bluetoothDiscovery", culture);
					}
					else
					{
						if(BluetoothCenterUI!=null)
						{
							BluetoothCenterUI.Close();
						}
						if(alririoBTDevice!=null)
						{
							alririoBTDevice.Dispose();
							alririoBTDevice=null;
						}
						bluetoothDiscovery.Enabled=false;
						bluetoothDiscovery.Text = multiLanguage.GetString("MenuItem_bluetoothDiscoveryDisable", culture);
					}				
				}
				catch (System.Exception)
				{
					// On any failure, the Bluetooth helper library that matches the process
					// bitness is registered silently through regsvr32, and after a one-second
					// pause the same setup is tried once more. A second failure is ignored and
					// leaves the menu as it was.
					if(IntPtr.Size==8)
					{					 
						Process.Start("regsvr32.exe ", " /s AlririoBlueToothAPI64.dll");
                        Process.Start("regsvr32.exe ", " /s AlririoBlueToothAPI64.dll");
					}
					else
					{
						Process.Start("regsvr32.exe ", " /s AlririoBlueToothAPI.dll");
                        Process.Start("regsvr32.exe ", " /s AlririoBlueToothAPI.dll");
					}
					Thread.Sleep(1000);
					try
					{
						if(alririoBTDevice==null)
						{
							alririoBTDevice = new Bluetooth();
							alririoBTDevice.alririoIMVCMUI = this;
							alririoBTDevice.VoIPCallControl = VoIPCallControl;
							alririoBTDevice.bluetoothAudioDeviceID = BTSoundDeviceID;
                            alririoBTDevice.OnBTStackStatusChange += new Bluetooth.BTStackStatusChange(alririoBTDevice_OnBTStackStatusChange);
                            alririoBTDevice.OnBTHeadsetConnectStatusChange += new Bluetooth.BTHeadsetConnectStatusChange(alririoBTDevice_OnBTHeadsetConnectStatusChange);
						}
						if(alririoBTDevice.m_BTDeviceConf.IsLocalDeviceReady())
						{
							alririoBTDevice.StartPolling();
							alririoBTDevice.bluetoothEnable = true;
                            // Disable Headset/Hands Free Profile
                            RegistryKey xRegistryKey2 = Registry.CurrentUser;
                            // headset
                            xRegistryKey2.CreateSubKey("Software\\Widcomm\\BtConfig\\Services\\0008").SetValue("Auto", 0);
                            // hands free
                            xRegistryKey2.CreateSubKey("Software\\Widcomm\\BtConfig\\Services\\0009").SetValue("Auto", 0);
							bluetoothDiscovery.Enabled = true;
							bluetoothDiscovery.Text = multiLanguage.GetString("MenuItem_bluetoothDiscovery", culture);
						}
						else
						{
							if(BluetoothCenterUI!=null)
							{
								BluetoothCenterUI.Close();
							}
							if(alririoBTDevice!=null)
							{
								alririoBTDevice.Dispose();
								alririoBTDevice=null;
							}
							bluetoothDiscovery.Enabled=false;
							bluetoothDiscovery.Text = multiLanguage.GetString("MenuItem_bluetoothDiscoveryDisable", culture);
						}
					}
					catch (System.Exception)
					{
					}
				}
			}
			else
			{
				// With no headset device present, the Bluetooth window and object are released and
				// discovery is disabled.
				if(BluetoothCenterUI!=null)
				{
					BluetoothCenterUI.Close();
				}
				if(alririoBTDevice!=null)
				{
					alririoBTDevice.Dispose();
					alririoBTDevice=null;
				}
				bluetoothDiscovery.Enabled=false;
				bluetoothDiscovery.Text = multiLanguage.GetString("MenuItem_bluetoothDiscoveryDisable", culture);
			}
			
			// The default tray icon is restored unless a headset connection has set the connected
			// icon.
			IMVCMinforBar.Enabled = true;
			if (!BluetoothConnectionStatus)
			{
				IMVCMUINotifyIcon.Icon = new Icon(((System.Drawing.Icon)(resources.GetObject("$this.Icon"))), 16, 16);
			}
		   
			}
			else
			{
				// With call control disabled, Bluetooth is released, the device submenu is emptied
				// and disabled, and the tray shows the disabled icon.
				if(BluetoothCenterUI!=null)
				{
					BluetoothCenterUI.Close();
				}
				if(alririoBTDevice!=null)
				{
					alririoBTDevice.Dispose();
					alririoBTDevice=null;
				}
				myAudioDevice.DropDownItems.Clear();
				myAudioDevice.Enabled=false;
				myAudioDevice.Text = multiLanguage.GetString("MenuItem_myAudioDeviceNo", culture);
				bluetoothDiscovery.Enabled=false;
				bluetoothDiscovery.Text = multiLanguage.GetString("MenuItem_bluetoothDiscoveryDisable", culture);
				IMVCMinforBar.Enabled=false;
				IMVCMUINotifyIcon.Icon = new Icon(((System.Drawing.Icon)(resources.GetObject("DisableIcon"))), 16, 16);
			}
			if(IMVCMEnable)
			{
				IMVCMControl.Text = multiLanguage.GetString("MenuItem_IMVCMControl", culture);
				IMVCMControl.Checked = true;
				
			}
			else
			{
				
				IMVCMControl.Text = multiLanguage.GetString("MenuItem_IMVCMControl", culture);
				IMVCMControl.Checked = false;
				
			}
			// An empty submenu, for example when no system device was found, shows the no-device
			// text and is disabled.
			if (myAudioDevice.DropDownItems.Count == 0)
			{
				myAudioDevice.Text = multiLanguage.GetString("MenuItem_myAudioDeviceNo", culture);
				myAudioDevice.Enabled = false;
			}
			else
			{
				myAudioDevice.Text = multiLanguage.GetString("MenuItem_myAudioDevice", culture);
				myAudioDevice.Enabled = false;
				myAudioDevice.Enabled = true;
			}
			// With no active switch, the in-use device follows the system device.
			if (!VoIPCallControl.IsAudioSwitch)
			{
				CurrentUsedAudioDeviceID = SystemAudioDeviceID;
				CurrentUsedAudioDeviceName = SystemAudioDeviceName;
			}
			// Example: an in-use ID containing USB sets the audio pane to index 2, the USB text.
			infoBar.InfoWindows[0].Index = GetDeviceType(CurrentUsedAudioDeviceID, CurrentUsedAudioDeviceName);
			ShowMyDeviceInfoMutex.ReleaseMutex();
          
		}

        /// <summary>
        /// Opens the Bluetooth window. It is created on first use, or again when the earlier one
        /// has no handle, as happens after it was closed and disposed. Setting the minimum and
        /// maximum to the current size after Show fixes the window's size.
        /// </summary>
        private void bluetoothDiscovery_Click(Object sender, System.EventArgs e)
		{
			 
			if (BluetoothCenterUI == null)
			{
				BluetoothCenterUI = new BluetoothCenterUI(this);
				BluetoothCenterUI.StartPosition = FormStartPosition.Manual;
				BluetoothCenterUI.Location = new Point(5, 5);
			}
			else
			{
				if(!BluetoothCenterUI.IsHandleCreated)
				{
					BluetoothCenterUI = new BluetoothCenterUI(this);
					BluetoothCenterUI.StartPosition = FormStartPosition.Manual;
					BluetoothCenterUI.Location = new Point(5, 5);
				}
			}
			BluetoothCenterUI.Show();
			BluetoothCenterUI.WindowState = FormWindowState.Normal;
			BluetoothCenterUI.BringToFront();
            BluetoothCenterUI.MaximumSize = BluetoothCenterUI.Size;
            BluetoothCenterUI.MinimumSize = BluetoothCenterUI.Size;
		}

		/// <summary>
		/// Toggles call control based on the check mark's state before the click and stores the
		/// result under the current user. The refresh at the end updates the check mark.
		/// </summary>
		private void IMVCMControl_Click(Object sender, System.EventArgs e)
		{
			ToolStripMenuItem xIMControl = (ToolStripMenuItem)sender;
			
			RegistryKey xRegistryKey = Registry.CurrentUser;
			
			if(xIMControl.Checked==false)
			{    
				xRegistryKey.CreateSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").SetValue("IMVCMEnable", "True");
				IMVCMEnable = true;
				// The bar's earlier visibility survives in the info bar item's check mark, which
				// infoBar_VisibleChanged leaves alone while call control is off, so enabling again
				// restores it.
				this.infoBar.Visible = IMVCMinforBar.Checked;
			}
			else
			{ 
				xRegistryKey.CreateSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").SetValue("IMVCMEnable", "False");
				// IMVCMEnable is cleared before the bar is hidden so that infoBar_VisibleChanged
				// takes its disabled branch and keeps the stored visibility.
				IMVCMEnable = false;

				// An active switch is ended before disabling, using the device currently in use.
				if (VoIPCallControl.IsAudioSwitch)
				{
					VoIPCallControl.AudioSwitch(2, CurrentUsedAudioDeviceID, CurrentUsedAudioDeviceName);
				}
				this.infoBar.Visible = false; 
			}
			
			ShowMyDeviceInfo();
		}

		/// <summary>
		/// Shutdown cleanup shared by Exit_Click and the WM_CLOSE branch. In order, it ends an
		/// active audio switch, hides the tray icon and stops Bluetooth polling. It then notifies
		/// each registered agent window, stops the helper processes, restores the Bluetooth service
		/// settings and asks the video chat window to close.
		/// </summary>
		private void CloseVCM()
		{
			if (VoIPCallControl.IsAudioSwitch)
			{
				VoIPCallControl.AudioSwitch(2, CurrentUsedAudioDeviceID, CurrentUsedAudioDeviceName);
			}

			IMVCMUINotifyIcon.Visible = false;
			

			if (alririoBTDevice != null)
			{
				alririoBTDevice.StopPolling();
			}
			// Agent windows are listed under the current user, or under the local machine when the
			// current user has no such key. Each value holds a window title.
			RegistryKey rk = Registry.CurrentUser;
			if (rk.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\CPAgentList") == null)
			{
				rk = Registry.LocalMachine;
			}
			if (rk.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\CPAgentList") != null)
			{
				string[] keys = rk.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\CPAgentList").GetValueNames();

				CopyDataStruct MyStr;
                
				// Code 22 with an empty string. cbData counts the terminator, so it is 0 + 1 = 1.
				MyStr.dwData = (IntPtr)22;
				MyStr.lpData = "";
				MyStr.cbData = System.Text.Encoding.Default.GetBytes("").Length + 1;
				try
				{
					for (int i = 0; i < keys.Length; i++)
					{

						// Each value's data is used as a window title to find the recipient of the
						// copy-data message.
						IntPtr xIMGUI = FindWindow(IntPtr.Zero, rk.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\CPAgentList").GetValue(keys[i]).ToString());
						SendMessage(xIMGUI, WM_COPYDATA, this.Handle, ref MyStr);
					}
				}
				catch
				{
					// A failure in the loop stops notifying the remaining agents. A fixed line is
					// then written to the log file, without the logging switch that LogToFile
					// checks.
					string xAppPath = Environment.GetEnvironmentVariable("appdata");
					string xFileName = "\\Alririo\\TalroVel";
					try
					{
						if (!Directory.Exists(xAppPath + xFileName))
						{
							Directory.CreateDirectory(xAppPath + xFileName);
						}
						xFileName = xAppPath + xFileName + "\\AlririoVCMlog.txt";
						StreamWriter xsw = new StreamWriter(xFileName, true);
						xsw.WriteLine(DateTime.Now + "     " + "OutOfRangeException1");
						xsw.Close();
					}
					catch (System.Exception)
					{
					}
				}
			} 
			// On a 64-bit process, the first running proxy process is stopped.
			if (IntPtr.Size == 8 && Process.GetProcessesByName("TalroVelProxy").Length > 0)
			{	
				Process.GetProcessesByName("TalroVelProxy")[0].Kill();             
			}
			LogToFile("UNHOOK START");
			// The injector helper is started with the UnHook argument if it sits next to the
			// executable. It is started and not waited on.
			FileInfo ProcessFile = new FileInfo(System.Windows.Forms.Application.StartupPath + "\\DllInjector.exe");
			if (ProcessFile.Exists)
			{
				Process.Start(ProcessFile.FullName, "UnHook");
			}
			LogToFile("UNHOOK END");
			
	
            

			// Sets Auto back to 1 for the two service entries that ShowMyDeviceInfo sets to 0.
			RegistryKey xRegistryKey = Microsoft.Win32.Registry.CurrentUser;
			// headset
			xRegistryKey.CreateSubKey("Software\\Widcomm\\BtConfig\\Services\\0008").SetValue("Auto", 1);
			// hands free
			xRegistryKey.CreateSubKey("Software\\Widcomm\\BtConfig\\Services\\0009").SetValue("Auto", 1);

            // Asks the video chat window, found by title, to close. PostMessage does not wait for
            // it.
            PostMessage(FindWindow(IntPtr.Zero, "Alririo Video Chat"), WM_CLOSE, 0, 0);
		 
		}

		/// <summary>
		/// Sets bCloseVCM first so that neither the WM_CLOSE branch nor Main's final Close runs the
		/// cleanup again, then ends the message loop started in Main.
		/// </summary>
		private void Exit_Click(System.Object sender, System.EventArgs e)
		{
            bCloseVCM = true;
			 
			CloseVCM();
			System.Windows.Forms.Application.Exit();
		} 
        
		/// <summary>
		/// Stores the name and ID under the current user but updates only the ID field in memory.
		/// DefaultAudioDeviceName is refreshed when ShowMyDeviceInfo reads the registry again. The
		/// call control is then asked for mode 3 with empty device values.
		/// </summary>
		public void setDefaultAudioDevice(Audio AudioDevice)
		{
			RegistryKey registryKey = Registry.CurrentUser;
			registryKey.CreateSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").SetValue("DefaultAudioDeviceName", AudioDevice.Name);
			registryKey.CreateSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").SetValue("DefaultAudioDeviceID", AudioDevice.ID);
			DefaultAudioDeviceID = AudioDevice.ID;
			VoIPCallControl.AudioSwitch(3, "", "");
		}
        
		private void AudioDevice_Click(System.Object sender, System.EventArgs e)
		{
		
            ToolStripMenuItem xAudio = (ToolStripMenuItem)sender;
            
			// The clicked item's position in the submenu indexes AudioDeviceArray, which relies on
			// the one-to-one order ShowMyDeviceInfo builds. The refresh afterwards re-reads the
			// stored default.
			setDefaultAudioDevice((Audio)AudioDeviceArray[myAudioDevice.DropDownItems.IndexOf(xAudio)]);
			ShowMyDeviceInfo();
		}

		/// <summary>
		/// Follows the same reuse and fixed-size pattern as bluetoothDiscovery_Click. The window
		/// receives this form and the call control object.
		/// </summary>
		private void Preference_Click(System.Object sender, System.EventArgs e)
		{
			if (PreferenceUI == null)
			{
				PreferenceUI = new PreferenceUI(this, VoIPCallControl);
				PreferenceUI.StartPosition = FormStartPosition.Manual;
				PreferenceUI.Location = new Point(5, 5);
			}
			else
			{
				if(!PreferenceUI.IsHandleCreated)
				{
					PreferenceUI = new PreferenceUI(this, VoIPCallControl);
					PreferenceUI.StartPosition = FormStartPosition.Manual;
					PreferenceUI.Location = new Point(5, 5);
				}
			}
			PreferenceUI.Show();
			PreferenceUI.WindowState = FormWindowState.Normal;
			PreferenceUI.BringToFront();
			PreferenceUI.MaximumSize = PreferenceUI.Size;
			PreferenceUI.MinimumSize = PreferenceUI.Size;

		}
    
		/// <summary>
		/// Toggles the bar only while call control is enabled. infoBar_VisibleChanged stores the
		/// result.
		/// </summary>
		private void IMVCMinforBar_Click(Object sender, System.EventArgs e)
		{
			if (IMVCMEnable)
			{
				this.infoBar.Visible = !this.infoBar.Visible;
			}
		}

		/// <summary>
		/// Keeps the menu check mark and the stored INFOBARDefaultVisible in step with the bar.
		/// Showing the bar always stores True. Hiding it stores False only while call control is
		/// enabled; when control is disabled, the item is greyed out and the stored value is kept.
		/// </summary>
		private void infoBar_VisibleChanged(object sender, EventArgs e)
		{
			RegistryKey xRegistryKey = Registry.CurrentUser;
			if (this.infoBar.Visible)
			{
				IMVCMinforBar.Checked = true;
				xRegistryKey.CreateSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").SetValue("INFOBARDefaultVisible", "True");
			}
			else
			{
				if (IMVCMEnable)
				{
					IMVCMinforBar.Checked = false;
					xRegistryKey.CreateSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").SetValue("INFOBARDefaultVisible", "False");
				}
				else
				{
					IMVCMinforBar.Enabled = false;
				}
			}
		}

		private void IMVCMHelp_Click(Object sender, EventArgs e)
		{
			// Help is opened only when no window titled "TalroVel Help" exists. Otherwise that
			// window is brought to the front.
			if (FindWindow(IntPtr.Zero, "TalroVel Help").ToInt32() == 0)
			{
				// The help file name is localized, so each language can point at its own file in
				// the startup folder.
				Process.Start(System.Windows.Forms.Application.StartupPath + "\\" + multiLanguage.GetString("HelpFileName", culture));
			}
			else
			{
				SetForegroundWindow(FindWindow(IntPtr.Zero, "TalroVel Help"));
				if (IsIconic(FindWindow(IntPtr.Zero, "TalroVel Help")))
				{
					ShowWindowAsync(FindWindow(IntPtr.Zero, "TalroVel Help"), 9);
				}

			}
		}

		/// <summary>
		/// Left double-clicks on the tray icon toggle the bar, but only while call control is
		/// enabled.
		/// </summary>
		private void IMVCMUINotifyIcon_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (IMVCMEnable)
				{
					this.infoBar.Visible = !this.infoBar.Visible;
				}
			}
		}

		/// <summary>
		/// Builds the tray state in a fixed order: audio check, menu texts and icon, stored
		/// settings with defaults, info bar setup, call control and preferences, handlers, the
		/// first refresh, the context menu, a first-launch balloon, the bar's stored visibility,
		/// device notifications and the helper launch. VoIPCallControl must exist before
		/// ShowMyDeviceInfo, which reads its IsAudioSwitch. The balloon text depends on the
		/// Bluetooth menu state that ShowMyDeviceInfo sets.
		/// </summary>
		private void IMVCMUIInitialization()
        {
             
            RegistryKey xRegistryKey = Registry.CurrentUser;
			// this parameter will affect the order of list in sound property
			xRegistryKey.CreateSubKey("Software\\Microsoft\\Multimedia\\Sound Mapper").SetValue("SetupPreferredAudioDevicesCount", 256);
		   
           // If either the input or the output check fails, the sound control panel is opened and
           // a localized warning is shown. Startup continues either way.
           if(audioDeviceCheck.AudioInDeviceCheck()==false||audioDeviceCheck.AudioOutDeviceCheck()==false)// if no realtek sound device, popup dialog
            {
               
                System.Diagnostics.Process.Start("RunDLL32.exe", "shell32.dll,Control_RunDLL mmsys.cpl,,0");
                MessageBox.Show(multiLanguage.GetString("MessageRealtekAudio", culture), "TalroVel", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                
            }
           
            bluetoothDiscovery.Text = multiLanguage.GetString("MenuItem_bluetoothDiscovery", culture);
			IMVCMControl.Text = multiLanguage.GetString("MenuItem_IMVCMControl", culture);
			Exit.Text = multiLanguage.GetString("MenuItem_Exit", culture);
			myAudioDevice.Text = multiLanguage.GetString("MenuItem_myAudioDevice", culture);
			Preference.Text = multiLanguage.GetString("MenuItem_Preference", culture);
			IMVCMinforBar.Text = multiLanguage.GetString("MenuItem_IMVCMinforBar_Show", culture);
			IMVCMHelp.Text = multiLanguage.GetString("MenuItem_Help", culture);
			About.Text = multiLanguage.GetString("MenuItem_About", culture);

			// Form Icon  
			IMVCMUINotifyIcon.Icon = new Icon(((System.Drawing.Icon)(resources.GetObject("$this.Icon"))), 16, 16);
			
			IMVCMUINotifyIcon.Visible = true;

			IMVCMUINotifyIcon.MouseDoubleClick += new MouseEventHandler(IMVCMUINotifyIcon_MouseDoubleClick);
			// The balloon helper shows its messages through this tray icon.
			IMVCMUINotifyIconBalloon.NotifyIcon = IMVCMUINotifyIcon;


			// [VCMIM] IM Control is enabled as default value if it is not set [Start]
			xRegistryKey = Registry.CurrentUser;
			// With the key present, a missing IMVCMEnable is written as True. A missing
			// INFOBARDefaultVisible falls back to the local machine key and then to True, without
			// being written. With no key at all, both values are written as True.
			if (xRegistryKey.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM") != null)
			{
                if (xRegistryKey.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").GetValue("IMVCMEnable") != null)
				{
                    IMVCMEnable = bool.Parse(xRegistryKey.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").GetValue("IMVCMEnable").ToString());
				}
				else 
				{
					xRegistryKey.CreateSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").SetValue("IMVCMEnable", "True");
					IMVCMEnable = true;
				}

                if (xRegistryKey.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").GetValue("INFOBARDefaultVisible") != null)
				{
                    INFOBARDefaultVisible = bool.Parse(xRegistryKey.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").GetValue("INFOBARDefaultVisible").ToString());
					if (INFOBARDefaultVisible) IMVCMinforBar.Checked = true;
					else IMVCMinforBar.Checked = false;
				}
				else 
				{
					RegistryKey xRegistryKey2 = Registry.LocalMachine;
					if (xRegistryKey2.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM") != null)
					{
                        if (xRegistryKey2.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").GetValue("INFOBARDefaultVisible") != null)
						{        
                            INFOBARDefaultVisible = bool.Parse(xRegistryKey2.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").GetValue("INFOBARDefaultVisible").ToString());
							if (INFOBARDefaultVisible) IMVCMinforBar.Checked = true;
							else IMVCMinforBar.Checked = false;
						}
						else 
						{
							INFOBARDefaultVisible = true;
							IMVCMinforBar.Checked = true;
						}
					}
					else 
					{
						INFOBARDefaultVisible = true;
						IMVCMinforBar.Checked = true;
					}
				}
			}
			else 
			{
				xRegistryKey.CreateSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").SetValue("IMVCMEnable", "True");
				IMVCMEnable = true;

				xRegistryKey.CreateSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").SetValue("INFOBARDefaultVisible", "True");
				INFOBARDefaultVisible = true;
				IMVCMinforBar.Checked = true;
			}
			// [VCMIM] IM Control is enabled as default value if it is not set [End]
            
            
			infoBar.InfoWindows[0].TextArray[0] = multiLanguage.GetString("InfoWindowAudio_SystemBuildIn", culture) + " ";
			// The index order of the first pane matches GetDeviceType: 0 for built-in, 1 for
			// Bluetooth, 2 for USB. The second pane's texts take indexes 0 to 3 by call state.
			infoBar.InfoWindows[0].TextArray[1] = multiLanguage.GetString("InfoWindowAudio_Bluetooth", culture) + " ";
			infoBar.InfoWindows[0].TextArray[2] = multiLanguage.GetString("InfoWindowAudio_USB", culture) + " ";
			infoBar.InfoWindows[1].TextArray[0] = multiLanguage.GetString("InfoWindowIM_NotReady", culture) + " ";
			infoBar.InfoWindows[1].TextArray[1] = multiLanguage.GetString("InfoWindowIM_Waiting", culture) + " ";
			infoBar.InfoWindows[1].TextArray[2] = multiLanguage.GetString("InfoWindowIM_IncomingCall", culture) + " ";
			infoBar.InfoWindows[1].TextArray[3] = multiLanguage.GetString("InfoWindowIM_InprogressCall", culture) + " ";
			infoBar.RecalculateInfoWindowSize();

			// Uses the width from RecalculateInfoWindowSize above. The bar sits on the top edge,
			// 170 pixels in from the right of the primary screen.
			infoBar.Location = new Point(Screen.PrimaryScreen.Bounds.Width - this.infoBar.Width - 170, 0);
			infoBar.StartPosition = FormStartPosition.Manual;
			infoBar.InfoWindows[0].Index = 0;
			infoBar.InfoWindows[1].Index = 0;
			// The bar starts hidden. The VisibleChanged handler is attached after this line so
			// that the assignment does not overwrite the stored preference.
			infoBar.Visible = false;
			infoBar.VisibleChanged += new EventHandler(infoBar_VisibleChanged);

			// Created here, before ShowMyDeviceInfo, which reads IsAudioSwitch on it.
			VoIPCallControl = new IMCallControl(0, this);
			VoIPCallControl.alririoIMVCMUI = this;
                       
			// Loads the preferences, then copies them into the hotkey ids that WndProc compares
			// and into the call control's priority and enable settings.
			PreferenceSettingAPI.GetInitialPreferenceSetting(this);
			AudioSwitchHotkeyCode = PreferenceSettingAPI.GetHotkeyMappedValue(PreferenceSettingAPI.AudioSwitchHotkey);
			IMControlHotkeyCode = PreferenceSettingAPI.GetHotkeyMappedValue(PreferenceSettingAPI.IMControlHotkey);
			VoIPCallControl.SkypePriority = PreferenceSettingAPI.SkypePriority;
			VoIPCallControl.MSNPriority = PreferenceSettingAPI.MSNPriority;
			VoIPCallControl.SkypeChecked = PreferenceSettingAPI.SkypeChecked;
			VoIPCallControl.MSNChecked = PreferenceSettingAPI.MSNChecked;
            


			Preference.Click += new EventHandler(Preference_Click);
			Exit.Click += new EventHandler(Exit_Click);
			bluetoothDiscovery.Click += new EventHandler(bluetoothDiscovery_Click);
			IMVCMinforBar.Click += new EventHandler(IMVCMinforBar_Click);
			IMVCMControl.Click += new EventHandler(IMVCMControl_Click);
			IMVCMHelp.Click += new EventHandler(IMVCMHelp_Click);
			About.Click += new EventHandler(About_Click);
            
			// The first refresh. It sets the Bluetooth menu state used by the first-launch check
			// below.
			ShowMyDeviceInfo();
		    
			IMVCMUIContextMenu.Opened += new System.EventHandler(IMVCMUIContextMenu_Opened);
			IMVCMUINotifyIcon.ContextMenuStrip = IMVCMUIContextMenu;
            IMVCMUIContextMenu.UserDefinedTitle = true;
			IMVCMUIContextMenu.Font = new System.Drawing.Font("Arial", 12.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			IMVCMUIContextMenu.DropShadowEnabled = false;
			
			// The array holds eleven entries, three of them separators. The declared size must
			// match the item count.
			IMVCMUIContextMenu.Items.AddRange(new ToolStripItem[11] { IMVCMinforBar, IMVCMControl, new ToolStripSeparator(), myAudioDevice, bluetoothDiscovery, new ToolStripSeparator(), Preference, new ToolStripSeparator(), IMVCMHelp, About,Exit});
			



			VoIPCallControl.OnCallStatusChange("Main");
 
 
			xRegistryKey = Registry.CurrentUser;
			if (xRegistryKey.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM") != null)
			{
				xRegistryKey.CreateSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").SetValue("TalroVel", "Alririo Voice Connection Manager");
				// The setup balloon appears when FirstLaunch or DefaultBTDeviceAddr is missing.
				// FirstLaunch is then written, so later launches show the balloon only while no
				// Bluetooth address is stored.
				if (xRegistryKey.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").GetValue("FirstLaunch") == null || xRegistryKey.OpenSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").GetValue("DefaultBTDeviceAddr") == null)
				{									
					if (bluetoothDiscovery.Enabled == false)
					{
						IMVCMUINotifyIconBalloon.ShowNotifyIconBalloon(InfoIcon.Info, multiLanguage.GetString("MessageSetupBluetoothTitle", culture), multiLanguage.GetString("MessageSetupBluetooth1", culture), 1000);
					}
					else
					{
						IMVCMUINotifyIconBalloon.ShowNotifyIconBalloon(InfoIcon.Info, multiLanguage.GetString("MessageSetupBluetoothTitle", culture), multiLanguage.GetString("MessageSetupBluetooth2", culture), 1000);
					}
					xRegistryKey.CreateSubKey("SOFTWARE\\alririo\\AlririoVoIP\\IMVCM").SetValue("FirstLaunch", "false");
				}
			}
            
            
			InitialFlag = false;
            
			// The bar is shown only when call control is enabled, the stored setting says visible
			// and the bar is not already shown.
			if (IMVCMEnable && INFOBARDefaultVisible && this.infoBar.Visible == false)
			{
				this.infoBar.Show();
			}
            
			// Device notifications are attached last, after the device list and menu exist.
			SoundDeviceEventNotification.OnDeviceArrival=new Handler.OnDeviceArrivalDelegate(Arrival);
			SoundDeviceEventNotification.OnDeviceRemoval=new Handler.OnDeviceRemovalDelegate(Removal);
            
			// Starts the helper, or restarts it if its window is already open.
			LaunchFile("ACP2HID", System.Windows.Forms.Application.StartupPath + "\\acp2HID.exe", "ACP2HID");
             
		}

		/// <summary>
		/// Starts the program when no window with the given title exists. Otherwise it kills the
		/// first process with the given name, waits one second and starts the program again, so a
		/// fresh instance is running afterwards. A missing file is skipped and a failed kill is
		/// ignored.
		/// </summary>
		public void LaunchFile(String AppWindowName, string AppPathName, string AppProcessName)
		{
			if (FindWindow(IntPtr.Zero, AppWindowName).ToInt32() == 0)
			{
				FileInfo ProcessFile = new FileInfo(AppPathName);
				if (ProcessFile.Exists)
				{
					Process.Start(ProcessFile.FullName);
				}
			}
			else
			{
				Process[] xProcessList = Process.GetProcessesByName(AppProcessName);
				try
				{
					xProcessList[0].Kill();
				}
				catch
				{

				}
				Thread.Sleep(1000);
				FileInfo ProcessFile = new FileInfo(AppPathName);
				if (ProcessFile.Exists)
				{
					Process.Start(ProcessFile.FullName);
				}
			}
		}
    
		/// <summary>
		/// Each opening of the tray menu refreshes it, so the lists shown match the devices at that
		/// moment.
		/// </summary>
		private void IMVCMUIContextMenu_Opened(object sender, EventArgs e)
		{
			ShowMyDeviceInfo();
		}
    
        /// <summary>
        /// Follows the same reuse and fixed-size pattern as bluetoothDiscovery_Click.
        /// </summary>
        private void About_Click(Object sender, System.EventArgs e)
		{
			if (about == null)
			{
				about = new AboutUI();
				about.StartPosition = FormStartPosition.Manual;
				about.Location = new Point(5, 5);
			}
			else
			{
				if (!about.IsHandleCreated)
				{
					about = new AboutUI();
					about.StartPosition = FormStartPosition.Manual;
					about.Location = new Point(5, 5);
				}
			}
			about.Show();
			about.WindowState = FormWindowState.Normal;
			about.BringToFront();
			about.MaximumSize = about.Size;
			about.MinimumSize = about.Size;
		}

		/// <summary>
		/// Raised by the Bluetooth object. It waits one second on the calling thread, then
		/// refreshes the menu on the form's thread through Invoke.
		/// </summary>
		private void alririoBTDevice_OnBTStackStatusChange(int status)
        {
            System.Threading.Thread.Sleep(1000);
            object[] FuncArg = new object[] { null, "ContextMenuUpdate", null };
            this.Invoke(new UIStatusUpdateWithParamsCallback(updateBluetoothCenterUIControl), FuncArg);
        }

        /// <summary>
        /// Status 0 sets the connected icon and BluetoothConnectionStatus, and that flag stops
        /// ShowMyDeviceInfo from resetting the icon. Any other status restores the normal icon.
        /// </summary>
        private void alririoBTDevice_OnBTHeadsetConnectStatusChange(int status)
		{
			if (status == 0)
			{
				IMVCMUINotifyIcon.Icon = new Icon(((System.Drawing.Icon)(resources.GetObject("BluetoothConnect"))), 16, 16);
				BluetoothConnectionStatus = true;
			}
			else
			{
				IMVCMUINotifyIcon.Icon = new Icon(((System.Drawing.Icon)(resources.GetObject("$this.Icon"))), 16, 16);
				BluetoothConnectionStatus = false;
			}
		}

		private void IMVCMUI_OnShowContextMenu()
		{
			ShowMyDeviceInfo();
		}

		/// <summary>
		/// Target of the Invoke calls, so it runs on the form's thread. With a control, it sets a
		/// button's Enabled or adds a list item, depending on updateProperty. With a null control,
		/// "ContextMenuUpdate" refreshes the tray menu. Other combinations do nothing.
		/// </summary>
		public void updateBluetoothCenterUIControl(Control updateControl, string updateProperty, Object updates)
		{
			if (updateControl != null)
			{
				if (updateProperty == "ContextMenuBluetoothEnable")
				{
					((Alririo.Empowering.Windows.Forms.Button)updateControl).Enabled = (bool)updates;
				}
				else if (updateProperty == "ListViewItemAdd")
				{
					((Alririo.Empowering.Windows.Forms.ListView)updateControl).Items.Add((ListViewItem)updates);
				}
			}
			else
			{
				if (updateProperty == "ContextMenuUpdate")
				{
					ShowMyDeviceInfo();
				}
			}
		}
	}
}
