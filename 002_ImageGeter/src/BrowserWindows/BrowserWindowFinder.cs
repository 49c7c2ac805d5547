using System;
using System.Collections.Generic;
using BrowserProfiles;
using System.Text;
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

        /// <summary>アドレス欄のウィンドウのハンドルリスト</summary>
        private List<IntPtr> addressHandles;
        private string foundText;
        private Uri[] urls;
        private IFilterSource foundFinder;//取得したブラウザ
        [DllImport("user32.dll", EntryPoint = "EnumWindows")]
        private static extern bool EnumWindows(WindowEnumProc callback, IntPtr lParam);
        [DllImport("user32.dll", EntryPoint = "EnumChildWindows")]
        private static extern bool EnumChildWindows(IntPtr hWndParent, WindowEnumProc callback, IntPtr lParam);
        [DllImport("user32.dll", EntryPoint = "IsWindow")]
        private static extern bool IsWindow(IntPtr hWnd);
        [DllImport("user32.dll", EntryPoint = "GetWindowText", CharSet = CharSet.Auto)]
        private static extern int GetWindowText(IntPtr hWnd, [Out()] StringBuilder text, int maxCount);
        [DllImport("user32.dll", EntryPoint = "GetClassName")]
        private static extern int GetClassName(IntPtr hWnd, [Out()] StringBuilder className, int maxCount);
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, int wParam, [Out()] StringBuilder lParam);

        /// <summary>検索したいブラウザの配列を指定する</summary>
        /// <param name="finders">検索対象を格納した配列</param>
        public BrowserWindowFinder(IFilterSource[] finders)//入力配列
        {
            //初期化
            foundText = string.Empty;
            urls = new Uri[0];
            this.finders = finders;
        }

        private delegate bool WindowEnumProc(IntPtr hWnd, int lParam);

        /// <summary>EnumWindowsのコールバック関数</summary>
        /// <param name="hWnd">Window handle</param>
        /// <param name="lParam">LPARAM</param>
        /// <returns>True to continue</returns>
        private bool EnumWindowProc(IntPtr hWnd, int lParam)
        {
            StringBuilder text = new StringBuilder(MaxTextLength);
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

                    foundText = finder.ExtractTitle(caption);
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

            addressHandles = new List<IntPtr>();
            EnumChildWindows(windowHandle, EnumChildProc, IntPtr.Zero);
            List<Uri> found = new List<Uri>();
            foreach (IntPtr handle in addressHandles)
            {
                StringBuilder text = new StringBuilder(MaxTextLength);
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
            StringBuilder name = new StringBuilder(MaxTextLength);
            GetClassName(hWnd, name, MaxTextLength);
            if (foundFinder.IsAddressClass(name.ToString()))
            {
                addressHandles.Add(hWnd);
            }
            return true;
        }
    }
}
