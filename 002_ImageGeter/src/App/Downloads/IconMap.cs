using System;
using System.Collections.Generic;
using System.Drawing;
using Icons;

namespace App.Downloads {
    /// <summary>
    /// 拡張子ごとのファイルの種類のアイコンを覚えておく表です。
    /// </summary>
    class IconMap {
        private readonly Dictionary<String, Icon> icons = new Dictionary<String, Icon>(StringComparer.OrdinalIgnoreCase);

        public Icon this[String extension] {
            get {
                lock (icons) {
                    Icon icon;
                    if (!icons.TryGetValue(extension, out icon)) {
                        icon = IconLoader.GetLargeIcon(extension);
                        icons.Add(extension, icon);
                    }
                    return icon;
                }
            }
        }
    }
}
