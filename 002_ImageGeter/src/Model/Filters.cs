using System;
using System.Text.RegularExpressions;

namespace Model
{
    class ExactFilter : ParserBase
    {
        string[] vq;

        public override FilterKind Kind
        {
            get { return FilterKind.Exact; }
        }

        public ExactFilter(string pattern)
            : base(pattern)
        {
            vq = pattern.Split(';', '|');
            for (int i = 0; i < vq.Length; i++)
            {
                vq[i] = vq[i].Trim().ToLower();
            }
        }

        public override bool IsMatch(Urls.UrlInfo url)
        {
            foreach (var extension in vq)
            {
                if (extension == url.Extension)
                    return true;
            }
            return false;
        }
    }

    class ContainsFilter : ParserBase
    {
        string[] vs;

        public override FilterKind Kind
        {
            get { return FilterKind.Contains; }
        }

        public ContainsFilter(string pattern)
            : base(pattern)
        {
            vs = pattern.Split(';', '|');
            for (int i = 0; i < vs.Length; i++)
            {
                vs[i] = vs[i].Trim().ToLower();
            }
        }

        public override bool IsMatch(Urls.UrlInfo url)
        {
            foreach (var name in vs)
            {
                if (name.Length != 0 && url.FileName.IndexOf(name) != -1)
                    return true;
            }
            return false;
        }
    }

    class WordFilter : ParserBase
    {
        string[] vt;

        public override FilterKind Kind
        {
            get { return FilterKind.Word; }
        }

        public WordFilter(string pattern)
            : base(pattern)
        {
            vt = pattern.Split(';', '|');
            for (int i = 0; i < vt.Length; i++)
            {
                vt[i] = vt[i].Trim().ToLower();
            }
        }

        public override bool IsMatch(Urls.UrlInfo url)
        {
            foreach (var region in vt)
            {
                if (region.Length != 0 && url.NormalizedUrl.IndexOf(region) != -1)
                    return true;
            }
            return false;
        }
    }

    class RegexFilter : ParserBase
    {
        Regex vu;

        public override FilterKind Kind
        {
            get { return FilterKind.Regex; }
        }

        public RegexFilter(string pattern)
            : base(pattern)
        {
            try
            {
                vu = new Regex(pattern, RegexOptions.Compiled);
            }
            catch
            {
                vu = null;
            }
        }

        public override bool IsMatch(Urls.UrlInfo url)
        {
            return vu != null && vu.IsMatch(url.NormalizedUrl);
        }
    }
}
