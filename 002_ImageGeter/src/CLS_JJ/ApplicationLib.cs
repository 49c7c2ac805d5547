using Urls;

namespace Model
{
	abstract class ParserBase
	{
		private string name;

		public abstract FilterKind Kind { get; }

		public abstract bool IsMatch(UrlInfo url);

		public ParserBase(string name)
		{
			this.name = name;
		}
	}
}
