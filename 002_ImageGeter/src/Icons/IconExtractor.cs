/*
 * Pulls icons out of a file through the shell's ExtractIconEx. The constructor asks only for the
 * number of icons in the file. GetIcon and GetLargeIcon each extract the large and small icon at
 * an index in a single call. They destroy the handle they do not need, copy the wanted one into a
 * managed Icon and destroy its native handle. Both return null when the file has no icons or
 * nothing comes back for the index.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Icons
{
    /// <summary>
    /// ファイルからアイコンを取り出すクラス
    /// </summary>
    class IconExtractor
    {
        /// <summary>
        /// アイコンを含むファイル
        /// </summary>
        private string fileName;

        /// <summary>
        /// ファイルに含まれるアイコンの数
        /// </summary>
        private uint iconCount;

        /// <summary>
        /// Array overload for several icons per call; the ref overload below takes a single large
        /// and small pair.
        /// </summary>
        [DllImport("Shell32.dll", EntryPoint = "ExtractIconEx", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint ExtractIconEx([MarshalAs(UnmanagedType.LPTStr)] string file, int index, [MarshalAs(UnmanagedType.LPArray)] IntPtr[] largeIcons, [MarshalAs(UnmanagedType.LPArray)] IntPtr[] smallIcons, uint count);

        [DllImport("Shell32.dll", EntryPoint = "ExtractIconEx", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint ExtractIconEx([MarshalAs(UnmanagedType.LPTStr)] string file, int index, ref IntPtr largeIcon, ref IntPtr smallIcon, uint count);

        [DllImport("User32.dll", EntryPoint = "DestroyIcon", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool DestroyIcon(IntPtr handle);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="file">アイコンを含むファイル</param>
        public IconExtractor(string file)
        {
            IntPtr large = IntPtr.Zero;
            IntPtr small = IntPtr.Zero;
            fileName = file;
            // With index -1 and count 0, ExtractIconEx returns the number of icons in the file
            // instead of extracting any; 0 makes both getters return null.
            iconCount = ExtractIconEx(fileName, -1, ref large, ref small, 0);
        }

        /// <summary>
        /// 指定した番号の小さいアイコンを取得します
        /// </summary>
        /// <param name="index">アイコンの番号</param>
        /// <returns>アイコン。取得できなければnull</returns>
        public Icon GetIcon(int index)
        {
            Icon icon = null;
            if (iconCount > 0)
            {
                IntPtr large = IntPtr.Zero;
                IntPtr small = IntPtr.Zero;
                // Both sizes come back from one call; the large handle is destroyed because only
                // the small icon is returned.
                ExtractIconEx(fileName, index, ref large, ref small, 1);
                if (large != IntPtr.Zero)
                {
                    DestroyIcon(large);
                }
                if (!small.Equals(IntPtr.Zero))
                {
                    // Icon.FromHandle does not own the handle, so the clone is kept and the native
                    // handle is destroyed right after.
                    icon = (Icon)Icon.FromHandle(small).Clone();
                    DestroyIcon(small);
                }
            }
            return icon;
        }

        /// <summary>
        /// 指定した番号の大きいアイコンを取得します
        /// </summary>
        /// <param name="index">アイコンの番号</param>
        /// <returns>アイコン。取得できなければnull</returns>
        public Icon GetLargeIcon(int index)
        {
            Icon icon = null;
            if (iconCount > 0)
            {
                IntPtr large = IntPtr.Zero;
                IntPtr small = IntPtr.Zero;
                // Mirrors GetIcon: here the small handle is discarded and the large one is copied
                // before its handle is destroyed.
                ExtractIconEx(fileName, index, ref large, ref small, 1);
                if (small != IntPtr.Zero)
                {
                    DestroyIcon(small);
                }
                if (!large.Equals(IntPtr.Zero))
                {
                    icon = (Icon)Icon.FromHandle(large).Clone();
                    DestroyIcon(large);
                }
            }
            return icon;
        }
    }
}
