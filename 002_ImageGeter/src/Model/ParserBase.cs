/*
 * Base for URL filters that keep a pattern and test a UrlInfo against it. Create picks the
 * subclass from a FilterKind, and any kind other than Contains, Word or Regex gets an ExactFilter.
 */
using Urls;

namespace Model
{
	abstract class ParserBase
	{
		private string name;

		public abstract FilterKind Kind { get; }

		public string Pattern
		{
			get { return name; }
		}

		public abstract bool IsMatch(UrlInfo url);

		public ParserBase(string name)
		{
			this.name = name;
		}

		public static ParserBase Create(string pattern, FilterKind kind)
		{
			switch (kind)
			{
				case FilterKind.Contains:
					return new ContainsFilter(pattern);
				case FilterKind.Word:
					return new WordFilter(pattern);
				case FilterKind.Regex:
					return new RegexFilter(pattern);
				default:
					return new ExactFilter(pattern);
			}
		}
	}
}
