/*
 * Tests a small borderless button form from outside. One test checks its look after Show. One
 * drives mouse events through a subclass and checks the drag arithmetic. One points standard error
 * at a file to capture the key events a click writes there. One starts the program twice and
 * expects the second copy to exit with code 0 while the first keeps running.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace TaskM.Tests {
	// Drives the real form through the handlers that InitializeComponent wires.
	class Driven : TaskM {
		public void Mouse(int x, int y, bool down, bool up) {
			// The cursor is moved first so that anything reading Cursor.Position sees the same
			// point as the event args.
			Cursor.Position = new Point(x, y);
			MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
			if (down) { OnMouseDown(e); }
			OnMouseMove(e);
			if (up) { OnMouseUp(e); }
		}

		public void Press() {
			OnClick(EventArgs.Empty);
		}
	}

	public class TaskMTests {
		[Fact]
		public void ShowingLoadsASmallBorderlessButton() {
			using (TaskM f = new TaskM()) {
				f.Show();
				Assert.Equal(new Size(50, 50), f.Size);
				Assert.Equal(Color.Lime, f.TransparencyKey);
				Assert.NotNull(f.BackgroundImage);
				Assert.Equal(FormBorderStyle.None, f.FormBorderStyle);
				Assert.False(f.ShowInTaskbar);
			}
		}

		[Fact]
		public void DragMovesFormByCursorOffsetUntilReleased() {
			using (Driven f = new Driven()) {
				f.Show();
				f.Location = new Point(200, 200);
				f.Mouse(100, 100, true, false);
				f.Mouse(130, 90, false, true);
				// Expected location: 200 + (130 - 100) = 230 and 200 + (90 - 100) = 190.
				Assert.Equal(new Point(230, 190), f.Location);
				// After the release, a further move must leave the form where it is.
				f.Mouse(160, 160, false, false);
				Assert.Equal(new Point(230, 190), f.Location);
			}
		}

		[DllImport("libc")] static extern int dup(int fd);
		[DllImport("libc")] static extern int dup2(int fd, int fd2);

		[Fact]
		public void ClickPressesAltTabThroughUser32AndHoldsTwoSeconds() {
			string log = Path.GetTempFileName();
			using (Driven f = new Driven())
			using (FileStream file = File.OpenWrite(log)) {
				// The user32 stand-in tells each key on standard error: read it from the file.
				int stderr = dup(2);
				dup2((int)file.SafeFileHandle.DangerousGetHandle(), 2);
				Stopwatch watch = Stopwatch.StartNew();
				f.Press();
				dup2(stderr, 2);
				// Allows 10 ms of slack below the two-second hold.
				Assert.True(watch.ElapsedMilliseconds >= 1990);
			}
			// Tab is released at once, Alt after the hold: no key stays down.
			Assert.Equal(new[] { "keybd_event: key 18 down", "keybd_event: key 9 down", "keybd_event: key 9 up", "keybd_event: key 18 up" }, File.ReadAllLines(log));
		}

		[Fact]
		public void SecondCopyExitsWhileFirstRuns() {
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			ProcessStartInfo start = new ProcessStartInfo(Path.Combine(dir, "TaskM"), Path.Combine(dir, "TaskM.exe")) { UseShellExecute = false };
			using (Process first = Process.Start(start)) {
				try {
					// Gives the first copy time to start before the second is launched.
					Thread.Sleep(2000);
					using (Process second = Process.Start(start)) {
						Assert.True(second.WaitForExit(20000));
						Assert.Equal(0, second.ExitCode);
					}
					Assert.False(first.HasExited);
				} finally {
					// Killing the first copy in finally stops it outliving the test, even when an
					// assertion fails.
					first.Kill();
				}
			}
		}
	}
}
