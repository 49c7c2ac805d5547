/*
 * Plays a sound through winmm PlaySound, from either a file path or an in-memory byte image given
 * to the constructor. The parameterless Play passes the stored flags field to Play(SoundFlags).
 * The static overloads set or clear the Memory flag so that PlaySound reads the first argument
 * correctly.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace Audio {
	public class SoundPlayer {

		///<summary>音を鳴らす</summary>
		[DllImport("winmm.dll")]
		private static extern long PlaySound(String pszSound,IntPtr hmod,int fdwSound);
		[DllImport("winmm.dll")]
		private static extern int PlaySound([MarshalAs(UnmanagedType.LPArray)] byte[] pszSound,IntPtr hmod,int fdwSound);

		private FileInfo file;
		private byte[] bin;
		private SoundFlags flags;
		[Flags]
		public enum SoundFlags {
			None = 0x00000000,
			Async = 0x00000001,
			NoDefault = 0x00000002,
			Memory = 0x00000004,
			Loop = 0x00000008,
			NoStop = 0x00000010,
			Purge = 0x00000040,
			NoWait = 0x00002000,
			Alias = 0x00010000,
			AliasId = 0x00110000,
			FileName = 0x00020000,
			Resource = 0x00040004,
		} 

		public SoundPlayer(string filepath) {
			file = new FileInfo(filepath);
		}

		public SoundPlayer(byte[] data) {
			bin = data;
		}

		///<summary>自分の音を鳴らす</summary>
		public void Play() {
			Play(flags);
		}
		///<summary>指定の音を鳴らす</summary>
		public void Play(SoundFlags type) {
			// Byte data takes precedence over a file, and a file that no longer exists is silently
			// skipped.
			if(bin != null)
				Play(bin,type);
			else if(file != null && file.Exists)
				Play(file.FullName,type);
		}
		public static void Play(byte[] data,SoundFlags type) {
			// Memory is forced on so that PlaySound reads the array as a sound image rather than
			// as a name.
			PlaySound(data,IntPtr.Zero,(int)type | (int)SoundFlags.Memory);
		}
		public static void Play(string path,SoundFlags type) {
			// OR followed by XOR always clears the Memory bit, whatever the caller passed. For
			// example, Async|Memory (0x5) becomes 0x1.
			PlaySound(path,IntPtr.Zero,((int)type | (int)SoundFlags.Memory) ^ (int)SoundFlags.Memory);

		}
	}
}
