using System;
using System.Collections.Generic;
using BrowserProfiles;
using Txt = System.Text.StringBuilder;
using System.Runtime.InteropServices;

namespace BrowserWindows
{
    /// <summary>Ie,Donut,sleipnir,mozillaのみ対象</summary>
    public class BrowserWindowFinder
    {
        //Messages
        /// <summary>WM_GETTEXT</summary>
        private const uint WM_GETTEXT = 13u;
        /// <summary>ウィンドウのテキストの最大長</summary>
        private const int MaxTextLength = 256;

        /// <summary>検索対象を格納する配列</summary>
        private IFilterSource[] finders;

        /// <summary>ウィンドウハンドル</summary>
        private IntPtr windowHandle;

        /// <summary>親ウィンドウのハンドルリスト</summary>
        private List<IntPtr> parentHandles;
        private string foundText;
        private Uri[] urls;
        private IFilterSource foundFinder;//取得したブラウザ
        [DllImport("user32.dll", EntryPoint = "EnumWindows")]
        private static extern bool EnumWindows(WindowEnumProc p0, IntPtr p1);
        [DllImport("user32.dll", EntryPoint = "EnumChildWindows")]
        private static extern bool EnumChildWindows(IntPtr p0, WindowEnumProc p1, IntPtr p2);
        [DllImport("user32.dll", EntryPoint = "IsWindow")]
        private static extern bool IsWindow(IntPtr p0);
        [DllImport("user32.dll", EntryPoint = "GetWindowText", CharSet = CharSet.Auto)]
        private static extern int GetWindowText(IntPtr p0, [Out()] Txt p1, int p2);
        [DllImport("user32.dll", EntryPoint = "GetClassName")]
        private static extern int GetClassName(IntPtr p0, [Out()] Txt p1, int p2);
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr p0, uint p1, int p2, [Out()] Txt p3);

        /// <summary>検索したいブラウザの配列を指定する</summary>
        /// <param name="finders">検索対象を格納した配列</param>
        public BrowserWindowFinder(IFilterSource[] finders)//入力配列
        {
            //初期化
            foundText = string.Empty;
            urls = new Uri[0];
            this.finders = finders;
        }

        private delegate bool WindowEnumProc(IntPtr Wnd, int lParame);

        /// <summary>EnumWindowsのコールバック関数</summary>
        /// <param name="hWnd">Window handle</param>
        /// <param name="lParam">LPARAM</param>
        /// <returns>True to continue</returns>
        private bool EnumWindowProc(IntPtr hWnd, int lParam)
        {
            Txt text = new Txt(MaxTextLength);
            GetWindowText(hWnd, text, MaxTextLength);

            //テキストが見つからなかったら次へ
            if (text.Length == 0)
            {
                return true;
            }

            string caption = text.ToString();

            foreach (IFilterSource finder in finders)
            {
                //マッチするブラウザなら格納する
                if (finder.Matches(caption))
                {
                    windowHandle = hWnd;

                    foundText = finder.ExtractKey(caption);
                    foundFinder = finder;

                    return false;
                }
            }
            return true;
        }

        /// <summary>見つかったブラウザのタイトル</summary>
        public string Title
        {
            get { return foundText; }
        }

        /// <summary>見つかったブラウザのアドレス欄のURL</summary>
        public Uri[] Urls
        {
            get { return urls; }
        }

        /// <summary>検索するブラウザを追加する</summary>
        public void AddProfiles(IFilterSource[] profiles)
        {
            List<IFilterSource> list = new List<IFilterSource>(finders);
            list.AddRange(profiles);
            finders = list.ToArray();
        }

        /// <summary>ブラウザのウィンドウを探し、アドレス欄のURLを読み出す</summary>
        /// <returns>ブラウザが見つかればtrue</returns>
        public bool Find()
        {
            foundText = string.Empty;
            urls = new Uri[0];
            foundFinder = null;
            windowHandle = IntPtr.Zero;
            EnumWindows(EnumWindowProc, IntPtr.Zero);
            if (foundFinder == null || !IsWindow(windowHandle))
            {
                return false;
            }

            parentHandles = new List<IntPtr>();
            EnumChildWindows(windowHandle, EnumChildProc, IntPtr.Zero);
            List<Uri> found = new List<Uri>();
            foreach (IntPtr handle in parentHandles)
            {
                Txt text = new Txt(MaxTextLength);
                SendMessage(handle, WM_GETTEXT, MaxTextLength, text);
                Uri uri;
                if (Uri.TryCreate(text.ToString(), UriKind.Absolute, out uri))
                {
                    found.Add(uri);
                }
            }
            urls = found.ToArray();
            return true;
        }

        /// <summary>EnumChildWindowsのコールバック関数: アドレス欄のクラスの子ウィンドウを集める</summary>
        private bool EnumChildProc(IntPtr hWnd, int lParam)
        {
            Txt name = new Txt(MaxTextLength);
            GetClassName(hWnd, name, MaxTextLength);
            if (foundFinder.IsFileName(name.ToString()))
            {
                parentHandles.Add(hWnd);
            }
            return true;
        }
    }
}
