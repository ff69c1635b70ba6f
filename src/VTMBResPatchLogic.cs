/*
 * Reads and writes eight signed 16-bit values at fixed offsets in engine.dll in the working
 * directory. The form-taking constructor reads the current values once, closes the file and copies
 * them into the form's old labels and new text boxes. The form then sets the eight NewValue fields
 * and calls patchIt, which backs up the file and overwrites the same offsets in place.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;

namespace VTMBResPatcher
{
	public class VTMBResPatchLogic
	{
		/// <summary>
		/// The offsets lie 4 bytes apart, but readShort and writeShort move only 2 bytes at each,
		/// so the following two bytes of every slot are left unchanged.
		/// </summary>
		internal const int x1FilePos = 1758292;//0x1AD454
		internal const int y1FilePos = 1758296;//0x1AD458
		internal const int x2FilePos = 1758300;//0x1AD45C
		internal const int y2FilePos = 1758304;//0x1AD460	
		internal const int x3FilePos = 1758308;//0x1AD464
		internal const int y3FilePos = 1758312;//0x1AD468
		internal const int x4FilePos = 1758316;//0x1AD46C
		internal const int y4FilePos = 1758320;//0x1AD470 
		/// <summary>
		/// These are filled only by the form-taking constructor; the parameterless constructor
		/// leaves them all zero.
		/// </summary>
		internal short x1OldValue, y1OldValue, x2OldValue, y2OldValue, x3OldValue, y3OldValue, x4OldValue, y4OldValue;
		/// <summary>
		/// The form's click handler sets these before patchIt, and patchIt writes whatever is here,
		/// which is zero if never set.
		/// </summary>
		internal short x1NewValue;
		internal short y1NewValue;
		internal short x2NewValue;
		internal short y2NewValue;
		internal short x3NewValue;
		internal short y3NewValue;
		internal short x4NewValue;
		internal short y4NewValue;
		internal	FileInfo oFileInfoOriginal;
		internal	FileInfo oFileInfoPatched;
		internal FileStream  oFileStreamOriginal;
		internal FileStream  oFileStreamPatched;
		internal BinaryReader oBinaryReaderOriginal;
		internal BinaryWriter oBinaryWriterPatched;

		public VTMBResPatchLogic()
		{
		}

		public VTMBResPatchLogic(VTMBResPatchForm oVTMBResPatchForm)
		{
			byte[] oLocalByteBuffer = new byte[2];
			// Opened read-only with FileShare.ReadWrite, so the read works even while another
			// process has the file open for writing.
			oFileStreamOriginal = 
				new FileStream("engine.dll",
				FileMode.Open,
				FileAccess.Read, 
				FileShare.ReadWrite, 
				0x8000, true);
			oBinaryReaderOriginal = 
				new BinaryReader(oFileStreamOriginal);
			// ReadInt16 reads a signed little-endian value, so a stored value above 32767 shows as negative.
			x1OldValue = readShort(oBinaryReaderOriginal, oLocalByteBuffer, x1FilePos);
			y1OldValue = readShort(oBinaryReaderOriginal, oLocalByteBuffer, y1FilePos);
			x2OldValue = readShort(oBinaryReaderOriginal, oLocalByteBuffer, x2FilePos);
			y2OldValue = readShort(oBinaryReaderOriginal, oLocalByteBuffer, y2FilePos);
			x3OldValue = readShort(oBinaryReaderOriginal, oLocalByteBuffer, x3FilePos);
			y3OldValue = readShort(oBinaryReaderOriginal, oLocalByteBuffer, y3FilePos);
			x4OldValue = readShort(oBinaryReaderOriginal, oLocalByteBuffer, x4FilePos);
			y4OldValue = readShort(oBinaryReaderOriginal, oLocalByteBuffer, y4FilePos);
			// Closed before patchIt reopens the file with FileShare.None, which would fail against
			// a handle that is still open.
			oFileStreamOriginal.Close();
			
			oVTMBResPatchForm.x1old.Text = x1OldValue.ToString(); 
			oVTMBResPatchForm.x1new.Text = x1OldValue.ToString();
			oVTMBResPatchForm.y1old.Text = y1OldValue.ToString();
			oVTMBResPatchForm.y1new.Text = y1OldValue.ToString();
			oVTMBResPatchForm.x2old.Text = x2OldValue.ToString();
			oVTMBResPatchForm.x2new.Text = x2OldValue.ToString();
			oVTMBResPatchForm.y2old.Text = y2OldValue.ToString();
			oVTMBResPatchForm.y2new.Text = y2OldValue.ToString();
			oVTMBResPatchForm.x3old.Text = x3OldValue.ToString();
			oVTMBResPatchForm.x3new.Text = x3OldValue.ToString();
			oVTMBResPatchForm.y3old.Text = y3OldValue.ToString();
			oVTMBResPatchForm.y3new.Text = y3OldValue.ToString();
			oVTMBResPatchForm.x4old.Text = x4OldValue.ToString();
			oVTMBResPatchForm.x4new.Text = x4OldValue.ToString();
			oVTMBResPatchForm.y4old.Text = y4OldValue.ToString();
			oVTMBResPatchForm.y4new.Text = y4OldValue.ToString();
		}

		/// <summary>
		/// Seeks to an absolute position on every call, so the reads need not be in order.
		/// ReadInt16 consumes 2 bytes and throws EndOfStreamException if the file ends first.
		/// </summary>
		private short readShort(BinaryReader oBinaryReader, byte[] oLocalByteBuffer, int position)
		{
			oBinaryReader.BaseStream.Position = position;
			return oBinaryReader.ReadInt16();
		}

		/// <summary>
		/// Write(short) stores 2 bytes little-endian, so 1920 (0x0780) becomes the bytes 80 07.
		/// </summary>
		private void writeShort(BinaryWriter oBinaryWriter, short shortValue, int position)
		{
			oBinaryWriter.BaseStream.Position = position;
			oBinaryWriter.Write(shortValue);
		}

		internal bool patchIt()
		{
			bool noException = true;
			// Overwrites any earlier engine.dll.bak, so the backup holds the file as it was just
			// before this patch. This copy and the open below sit outside the try, so their
			// exceptions reach the caller instead of a false return.
			File.Copy("engine.dll", "engine.dll.bak", true);
			// FileShare.None keeps other processes from opening the file while the eight values
			// are written.
			oFileStreamPatched = 
				new FileStream("engine.dll",
				FileMode.Open,
				FileAccess.ReadWrite, 
				FileShare.None, 
				0x2000, true);
			oBinaryWriterPatched = 
				new BinaryWriter(oFileStreamPatched);
	
			try
			{
				writeShort(oBinaryWriterPatched, x1NewValue, x1FilePos);
				writeShort(oBinaryWriterPatched, y1NewValue, y1FilePos);
				writeShort(oBinaryWriterPatched, x2NewValue, x2FilePos);
				writeShort(oBinaryWriterPatched, y2NewValue, y2FilePos);
				writeShort(oBinaryWriterPatched, x3NewValue, x3FilePos);
				writeShort(oBinaryWriterPatched, y3NewValue, y3FilePos);
				writeShort(oBinaryWriterPatched, x4NewValue, x4FilePos);
				writeShort(oBinaryWriterPatched, y4NewValue, y4FilePos);
				// Flush pushes the buffered writes to the file before Close. A failure in any
				// write, flush or close returns false.
				oFileStreamPatched.Flush();
				oFileStreamPatched.Close();
			}
			catch (Exception etc)
			{
				noException = false;
			}
			return noException;
		}
	}
}
