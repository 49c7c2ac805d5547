// -=-=-=-=-=-=-=-=-=-=-=-=-= -=-=-=-=-=-=-=-=-=-=-=-=- -=-=-=-=-=-=-=-=-=-=-=-=-=
/*
 *  ＴＡＢ１２
 *  
 *  このファイルの文字コードは、ＵＴＦ－８です。
 *  
 *  更新日：２０１２年３月３日
 */
// -=-=-=-=-=-=-=-=-=-=-=-=-= -=-=-=-=-=-=-=-=-=-=-=-=- -=-=-=-=-=-=-=-=-=-=-=-=-=

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using App.Downloads;
using App.Settings2;
using App.Sorting;
using Binding;
using BrowserProfiles;
using Extraction;
using Icons;
using Icons2;
using MenuIcons;
using Model;
using Models;
using Preview;
using Serialization;
using Tabs2;
using Urls;
// ------------------------------------------------------------------------ //
namespace Models
{
    /// <summary>
    /// ホストごとにURL情報をまとめて保持します。
    /// </summary>
    partial class UrlIndex
    {
        private sealed partial class PendingEntry
        {
            /// <summary>
            /// One wrapper is made per Register call, so registering the same entry twice gives it
            /// two wrappers.
            /// </summary>
            public readonly UrlEntry Target;
            private char[] _文字;
            
            public PendingEntry(
                UrlEntry 対象
                )
            {
                this.Target = 対象;
            }
        }

        /// <summary>
        /// Maps each host to its wrappers in registration order; a list appears only when its host
        /// is first seen, so none is empty.
        /// </summary>
        private Dictionary<string, List<PendingEntry>> _byHost;

        public UrlIndex()
        {
            this._byHost = new Dictionary<string, List<PendingEntry>>();
        }

        /// <summary>
        /// Pairs each earlier entry of the same host with the new one: with two already listed,
        /// Link runs twice, older wrapper first, and the list then holds three.
        /// </summary>
        public void Register(UrlEntry entry)
        {
            PendingEntry 新しい項目 = new PendingEntry(entry);
            List<PendingEntry> 一覧;

            // A null Host makes the dictionary lookup throw ArgumentNullException before anything
            // is stored.
            if (_byHost.TryGetValue(entry.Host, out 一覧))
            {
                foreach (PendingEntry 既存 in 一覧)
                {
                    // Linking runs before the new wrapper is added, so it is never paired with
                    // itself.
                    PendingEntry.Link(既存, 新しい項目);
                }
                一覧.Add(新しい項目);
            }
            else
            {
                一覧 = new List<PendingEntry>();
                一覧.Add(新しい項目);
                _byHost.Add(entry.Host, 一覧);
            }

        }
    }

}
// ------------------------------------------------------------------------ //
