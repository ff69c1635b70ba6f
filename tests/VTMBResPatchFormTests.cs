/*
 * Tests a form that reads eight 16-bit values from engine.dll in the current folder and writes
 * typed values back to it. The constructor switches to a fresh temporary folder, and Dispose
 * switches back and deletes it. Each test calls startOnEngineDll to write a known file and open
 * the form. It then fills text boxes or clicks buttons, and compares engine.dll and engine.dll.bak
 * byte by byte with the expected contents.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace VTMBResPatcher
{
	/// <summary>
	/// Each test works in a fresh folder with its own engine.dll, as the program is started in the
	/// game's folder. All tests stay in this one class, since they change the current folder.
	/// </summary>
	public class VTMBResPatchFormTests : IDisposable
	{
		/// <summary>
		/// Slots are 4 bytes apart, so the eighth value starts at 0x1AD454 + 28 = 0x1AD470 and ends
		/// at 0x1AD471; fileLength makes that its last byte.
		/// </summary>
		private const int firstSlotPosition = 0x1AD454;
		private const int fileLength = 0x1AD472;
		/// <summary>
		/// Each name plus "old" or "new" is a control name, in the same order as fileValues.
		/// </summary>
		private static readonly string[] boxNames = { "x1", "y1", "x2", "y2", "x3", "y3", "x4", "y4" };
		private static readonly short[] fileValues = { 640, 480, 800, 600, 1152, 864, 1280, 960 };
		private readonly string oldFolder = Environment.CurrentDirectory;
		private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		private byte[] oOriginalBytes;
		private VTMBResPatchForm oForm;

		public VTMBResPatchFormTests()
		{
			Directory.CreateDirectory(folder);
			Environment.CurrentDirectory = folder;
		}

		public void Dispose()
		{
			if (oForm != null)
				oForm.Dispose();
			Environment.CurrentDirectory = oldFolder;
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// Works on a copy and writes each value low byte first into the first two bytes of its
		/// slot, leaving the other two bytes as they are; 640 (0x0280) gives 0x80, 0x02 at
		/// 0x1AD454, and -1 gives 0xFF, 0xFF.
		/// </summary>
		private static byte[] withValues(byte[] oBytes, short[] values)
		{
			byte[] oResult = (byte[])oBytes.Clone();
			for (int i = 0; i < values.Length; i++)
			{
				oResult[firstSlotPosition + 4 * i] = (byte)values[i];
				oResult[firstSlotPosition + 4 * i + 1] = (byte)(values[i] >> 8);
			}
			return oResult;
		}

		private void startOnEngineDll()
		{
			oOriginalBytes = withValues(new byte[fileLength], fileValues);
			File.WriteAllBytes("engine.dll", oOriginalBytes);
			// The file must exist before the form is built, or the form shows no controls.
			oForm = new VTMBResPatchForm();
			oForm.Show();
		}

		private string[] boxTexts(string suffix)
		{
			return Array.ConvertAll(boxNames, name => oForm.Controls[name + suffix].Text);
		}

		private void assertNothingWritten()
		{
			Assert.Equal(oOriginalBytes, File.ReadAllBytes("engine.dll"));
			Assert.False(File.Exists("engine.dll.bak"));
		}

		private void click(string name)
		{
			((Button)oForm.Controls[name]).PerformClick();
		}

		[Fact]
		public void startShowsTheFileValuesAndNeedsEngineDll()
		{
			// With no engine.dll in the folder, the form adds no controls.
			using (VTMBResPatchForm oFormWithoutFile = new VTMBResPatchForm())
			{
				Assert.Empty(oFormWithoutFile.Controls);
			}
			startOnEngineDll();
			string[] shownValues = Array.ConvertAll(fileValues, value => value.ToString());
			Assert.Equal(shownValues, boxTexts("old"));
			Assert.Equal(shownValues, boxTexts("new"));
		}

		[Fact]
		public void patchItWritesTheTypedValuesAfterABackup()
		{
			// -1 checks that a negative entry is stored as 0xFFFF.
			short[] newValues = { 1920, 1080, 2560, 1440, -1, 2160, 1280, 1024 };
			startOnEngineDll();
			for (int i = 0; i < boxNames.Length; i++)
				oForm.Controls[boxNames[i] + "new"].Text = newValues[i].ToString();
			click("buttonPatchIt");
			Assert.Equal(withValues(oOriginalBytes, newValues), File.ReadAllBytes("engine.dll"));
			Assert.Equal(oOriginalBytes, File.ReadAllBytes("engine.dll.bak"));
			Assert.Equal("Patching successful!", oForm.Controls["statusLabel"].Text);
		}

		[Fact]
		public void patchItMarksBadEntriesAndWritesNothing()
		{
			startOnEngineDll();
			oForm.Controls["x1new"].Text = "";
			oForm.Controls["y2new"].Text = "abc";
			// 40000 is above short's maximum of 32767, so it is rejected like the empty and
			// non-numeric entries.
			oForm.Controls["x4new"].Text = "40000";
			click("buttonPatchIt");
			Assert.Equal(new[] { "not a valid number", "480", "800", "not a valid number", "1152", "864", "not a valid number", "960" }, boxTexts("new"));
			assertNothingWritten();
		}

		[Fact]
		public void presetsFillTheBoxesOnly()
		{
			startOnEngineDll();
			// The presets change only the new boxes; the file and backup stay untouched.
			click("setDefaultValues");
			Assert.Equal(new[] { "800", "600", "1024", "768", "1280", "1024", "1600", "1200" }, boxTexts("new"));
			click("setWideScreen");
			Assert.Equal(new[] { "854", "480", "1280", "720", "1366", "768", "1920", "1080" }, boxTexts("new"));
			click("setNoteBookWideScreen");
			Assert.Equal(new[] { "1280", "800", "1440", "900", "1680", "1050", "1920", "1200" }, boxTexts("new"));
			assertNothingWritten();
		}

		[Fact]
		public void quitItClosesTheForm()
		{
			startOnEngineDll();
			click("QuitButton");
			// The form counts as closed once it is disposed.
			Assert.True(oForm.IsDisposed);
		}
	}
}
