namespace Model
{
    class FindConditions
    {
        [Binding.Setting("FindString")]
        public string[] FindStrings;
        FilterKind[] types;
        System.Collections.Generic.List<ParserBase> parsers;

        [Binding.Setting("FindType")]
        public int[] FindTypes
        {
            get
            {
                System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
                foreach (FilterKind kind in types)
                {
                    list.Add((int)kind);
                }
                return list.ToArray();
            }

            set
            {
                System.Collections.Generic.List<FilterKind> list = new System.Collections.Generic.List<FilterKind>();
                foreach (int kind in value)
                {
                    list.Add((FilterKind)kind);
                }
                types = list.ToArray();
            }
        }

        public ParserBase[] Entries
        {
            get
            {
                return parsers.ToArray();
            }

            set
            {
                parsers.Clear();
                if (value == null)
                    return;
                foreach (ParserBase parser in value)
                {
                    parsers.Add(parser);
                }
                return;
            }
        }

        public FindConditions()
        {
            FindStrings = new string[0];
            types = new FilterKind[0];
            parsers = new System.Collections.Generic.List<ParserBase>();
            return;
        }

        public void LoadFromStore(Binding.SettingsBinder store, string[] extensions)
        {
            int i;
            if (extensions.Length != 0)
            {
                FindStrings = new string[] {string.Join(";", extensions)};
                types = new FilterKind[1];
            }
            else
            {
                store.LoadObject(this, "Find");
            }
            parsers = new System.Collections.Generic.List<ParserBase>();
            for (i = 0; i < FindStrings.Length && i < types.Length; i++)
                parsers.Add(ParserBase.Create(FindStrings[i], types[i]));
            return;
        }

        public void SaveToStore(Binding.SettingsBinder store)
        {
            FindStrings = new string[parsers.Count];
            types = new FilterKind[parsers.Count];
            for (int i = 0; i < parsers.Count; i++)
            {
                FindStrings[i] = parsers[i].Pattern;
                types[i] = parsers[i].Kind;
            }
            store.SaveObject(this, "Find");
            return;
        }

        public void CopyFrom(FindConditions source)
        {
            parsers = new System.Collections.Generic.List<ParserBase>();
            foreach (ParserBase parser in source.parsers)
            {
                parsers.Add(ParserBase.Create(parser.Pattern, parser.Kind));
            }
            return;
        }

        public bool Matches(Urls.UrlInfo url)
        {
            if (parsers.Count == 0)
                return false;
            foreach (ParserBase parser in parsers)
            {
                if (parser.IsMatch(url) == false)
                    return false;
            }
            return true;
        }
    }
}
