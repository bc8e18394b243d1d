/*
 * A small borderless, always-on-top window shows an image and can be dragged by it. Clicking it
 * sends keystrokes that open the Windows Alt+Tab switcher. MouseDown records the start positions,
 * MouseMove moves the window while the dragging flag is set, and MouseUp clears the flag.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using TaskM.Properties;

namespace TaskM {
	public class TaskM : Form {
		private const byte VK_MENU = 18;
		private const byte VK_TAB = 9;
		private const int KEYEVENTF_EXTENDEDKEY = 1;
		private const int KEYEVENTF_KEYUP = 2;

		private IContainer components;

		[DllImport("user32", EntryPoint = "keybd_event")]
		public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

		public TaskM() {
			InitializeComponent();
			ShowInTaskbar = false;
		}

#region  Functions

		private void TaskM_Load(object sender, EventArgs e) {
			// Pixels that are exactly Color.Lime become see-through, so lime areas of the
			// background image show what lies behind.
			TransparencyKey = Color.Lime;
			Size = new Size(50, 50);
		}


		// Allows window to be dragged by its background image.
		bool dragging;
		Point dragCursorPoint;
		Point dragFormPoint;

		private void TaskM_MouseMove(object sender, MouseEventArgs e) {
			if (dragging) {
				// For example, if the mouse went down at (100,100) with the form at (10,10) and
				// the cursor is now at (130,120), the offset is (30,20) and the form moves to
				// (40,30).
				Point dif = Point.Subtract(Cursor.Position, new Size(dragCursorPoint));
				Location = Point.Add(dragFormPoint, new Size(dif));
			}
		}

		private void TaskM_MouseUp(object sender, MouseEventArgs e) {
			dragging = false;
		}

		private void TaskM_MouseDown(object sender, MouseEventArgs e) {
			dragging = true;
			dragCursorPoint = Cursor.Position;
			dragFormPoint = Location;
		}

		private void TaskM_Click(object sender, EventArgs e) {
			// If the user clicks, switch open windows.
			keybd_event(VK_MENU, 0, 0, 0);
			keybd_event(VK_TAB, 0, 0, 0);
			keybd_event(VK_TAB, 0, KEYEVENTF_KEYUP, 0);
			// Alt stays held down during the sleep so the switcher stays open, and the UI thread
			// is blocked for those two seconds.
			Thread.Sleep(2000);
			keybd_event(VK_MENU, 0, KEYEVENTF_KEYUP, 0);
		}
#endregion

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.SuspendLayout();
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackgroundImage = Resources.TaskManager;
			this.BackgroundImageLayout = ImageLayout.Center;
			this.ClientSize = new Size(52, 56);
			this.DoubleBuffered = true;
			this.FormBorderStyle = FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TaskM";
			this.Load += new EventHandler(this.TaskM_Load);
			this.Click += new EventHandler(this.TaskM_Click);
			this.MouseDown += new MouseEventHandler(this.TaskM_MouseDown);
			this.MouseMove += new MouseEventHandler(this.TaskM_MouseMove);
			this.MouseUp += new MouseEventHandler(this.TaskM_MouseUp);
			this.ResumeLayout(false);
		}
	}

	// Prevents multiple instances of the program from running.
	static class Program {
		[STAThread]
		static void Main() {
			Process proc = Process.GetCurrentProcess();
			// The current process counts itself, so more than one match means another copy with
			// the same name is already running.
			if (Process.GetProcessesByName(proc.ProcessName, proc.MachineName).Length > 1) { Environment.Exit(0); }
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			TaskM f = new TaskM();
			f.TopMost = true;
			f.ShowDialog();
		}
	}
}
