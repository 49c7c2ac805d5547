namespace BrowserProfiles
{
    /// <summary>独立タブ型ブラウザ用のウィンドウ情報クラス</summary>
    public class OtherBrowserProfiles
    {
        //unDonut
        public static IFilterSource UnDonutProfile
        {
            get
            {
                return new PrefixFilter("unDonut", "unDonut - [", 1, "Edit");
            }
        }

        //Donut
        public static IFilterSource DonutProfile
        {
            get
            {
                return new PrefixFilter("Donut", "Donut - [", 1, "Edit");
            }
        }

        //DonutP
        public static IFilterSource DonutPProfile
        {
            get
            {
                return new PrefixFilter("Donut P", "Donut P - [", 1, "Edit");
            }
        }

        //Donut L
        public static IFilterSource DonutLProfile
        {
            get
            {
                return new PrefixFilter("Donut L", "Donut L - [", 1, "Edit");
            }
        }

        //Donut Q
        public static IFilterSource DonutQProfile
        {
            get
            {
                return new PrefixFilter("Donut Q", "Donut Q - [", 1, "Edit");
            }
        }

        //Donut RAPT
        public static IFilterSource DonutRaptProfile
        {
            get
            {
                return new PrefixFilter("Donut RAPT", "Donut RAPT - [", 1, "Edit");
            }
        }

        //Sleipnir
        public static IFilterSource SleipnirProfile
        {
            get
            {
                return new PrefixFilter("Sleipnir", "Sleipnir - [", 1, "Edit");
            }
        }

        //BugBrowser
        public static IFilterSource BugBrowserProfile
        {
            get
            {
                return new PrefixFilter("BugBrowser", "BugBrowser - ", 0, "Edit");
            }
        }

        //BlueBrowser
        public static IFilterSource BlueBrowserProfile
        {
            get
            {
                return new PrefixFilter("BlueBrowser", "BlueBrowser - ", 0, "Edit");
            }
        }

        //ぶら。
        public static IFilterSource BuraProfile
        {
            get
            {
                return new PrefixFilter("ぶら。", "Bura - [", 1, "Edit");
            }
        }

        //MDIBrowser
        public static IFilterSource MdiBrowserProfile
        {
            get
            {
                return new PrefixFilter("MDIBrowser", "MDIBrowser - [", 1, "Edit");
            }
        }

        //Lunascape
        public static IFilterSource LunascapeProfile
        {
            get
            {
                return new SuffixFilter("Lunascape", " - Lunascape", 0, "Edit");
            }
        }

        //Moon Browser
        public static IFilterSource MoonBrowserProfile
        {
            get
            {
                return new SuffixFilter("Moon Browser", " - Moon Browser", 0, "Edit");
            }
        }


        /// <summary>【配列】取得対象のブラウザ</summary>
        public static IFilterSource[] AllProfiles
        {
            get
            {
                return new[] { UnDonutProfile, DonutProfile, DonutPProfile, DonutLProfile, DonutQProfile, DonutRaptProfile, SleipnirProfile, BugBrowserProfile, BlueBrowserProfile, BuraProfile, MdiBrowserProfile, LunascapeProfile, MoonBrowserProfile };
            }
        }
    }
}
