using System;
using System.Text.RegularExpressions;

namespace Model
{
    class ExactFilter : ParserBase
    {
        string[] extensions;

        public override FilterKind Kind
        {
            get { return FilterKind.Exact; }
        }

        public ExactFilter(string pattern)
            : base(pattern)
        {
            extensions = pattern.Split(';', '|');
            for (int i = 0; i < extensions.Length; i++)
            {
                extensions[i] = extensions[i].Trim().ToLower();
            }
        }

        public override bool IsMatch(Urls.UrlInfo url)
        {
            foreach (var extension in extensions)
            {
                if (extension == url.Extension)
                    return true;
            }
            return false;
        }
    }

    class ContainsFilter : ParserBase
    {
        string[] names;

        public override FilterKind Kind
        {
            get { return FilterKind.Contains; }
        }

        public ContainsFilter(string pattern)
            : base(pattern)
        {
            names = pattern.Split(';', '|');
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = names[i].Trim().ToLower();
            }
        }

        public override bool IsMatch(Urls.UrlInfo url)
        {
            foreach (var name in names)
            {
                if (name.Length != 0 && url.FileName.IndexOf(name) != -1)
                    return true;
            }
            return false;
        }
    }

    class WordFilter : ParserBase
    {
        string[] words;

        public override FilterKind Kind
        {
            get { return FilterKind.Word; }
        }

        public WordFilter(string pattern)
            : base(pattern)
        {
            words = pattern.Split(';', '|');
            for (int i = 0; i < words.Length; i++)
            {
                words[i] = words[i].Trim().ToLower();
            }
        }

        public override bool IsMatch(Urls.UrlInfo url)
        {
            foreach (var word in words)
            {
                if (word.Length != 0 && url.NormalizedUrl.IndexOf(word) != -1)
                    return true;
            }
            return false;
        }
    }

    class RegexFilter : ParserBase
    {
        Regex regex;

        public override FilterKind Kind
        {
            get { return FilterKind.Regex; }
        }

        public RegexFilter(string pattern)
            : base(pattern)
        {
            try
            {
                regex = new Regex(pattern, RegexOptions.Compiled);
            }
            catch
            {
                regex = null;
            }
        }

        public override bool IsMatch(Urls.UrlInfo url)
        {
            return regex != null && regex.IsMatch(url.NormalizedUrl);
        }
    }
}
