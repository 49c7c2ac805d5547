/*
 * Splits an HTML string into a flat sequence of tokens in source order. Each token is a run of
 * text, an element tag, or a special tag recognised by SpecialTag.Matches. Tokenize appends every
 * token to Tokens and also to exactly one of ElementTokens, TagTokens or TextTokens, so the three
 * category lists together hold the same objects as Tokens. Nothing is parsed until Tokenize is
 * called. The lists are never cleared, so a second call appends another copy of every token.
 */
using System.Collections.Generic;

namespace Extraction
{
    /// <summary>
    /// データを自動解析する機能を提要します。
    /// </summary>
    public class HtmlTokenizer
    {
        /// <summary>
        /// 解析対象の文字列を取得します。
        /// </summary>
        public string Source { get { return _source; } }

        #region プロパティ

        /// <summary>
        /// 全てのトークンを順に列挙したものを返します。
        /// </summary>
		/// <returns>全てのトークンを順に列挙したもの。要素の順公は、HTML を先頭から走査したときの順路と同じ</returns>
        public List<Token> Tokens { get { return _tokens; } }

        /// <summary>
        /// 要素のタグを順に列挙したものを返します。
        /// </summary>
		/// <returns>要素のタグを順に列挙したもの。要素の順公は、HTML を先頭から走査したときの順路と同じ</returns>
        public List<Token> ElementTokens { get { return _elementTokens; } }

        /// <summary>
        /// その他のタグを順に列挙したものを返します。
        /// </summary>
        public List<Token> TagTokens { get { return _tagTokens; } }

        /// <summary>
        /// テキストを順に列挙したものを返します。
        /// </summary>
        public List<Token> TextTokens { get { return _textTokens; } }

        #endregion

        #region フィールド

        /// <summary>
        /// コンテンツ。
        /// </summary>
        char[] _chars;

        /// <summary>
        /// 全てのトークンを順に列挙したもの。
        /// </summary>
        List<Token> _tokens;

        /// <summary>
        /// 要素のタグを順に列挙したもの。
        /// </summary>
        List<Token> _elementTokens;

        /// <summary>
        /// その他のタグを順に列挙したもの。
        /// </summary>
        List<Token> _tagTokens;

        /// <summary>
        /// テキストを順に列挙したもの。
        /// </summary>
        List<Token> _textTokens;

        /// <summary>
        /// このインスタンスが保持しているテキスト。
        /// </summary>
        string _source;

        #endregion

        /// <summary>
        /// <see cref="HtmlTokenizer"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="str">解析するテキスト。</param>
        public HtmlTokenizer(string str)
        {
            _source = str;
            // Tokens are read from this char array, while Source keeps the original string for
            // callers that search the raw text.
            _chars = str.ToCharArray();

            // All four lists start empty, so they stay empty for an empty input or until Tokenize
            // runs.
            _tokens = new List<Token>();
            _elementTokens = new List<Token>();
            _tagTokens = new List<Token>();
            _textTokens = new List<Token>();
        }

        /// <summary>
        /// データを解析します。
        /// </summary>
        public void Tokenize()
        {
            // Only the token constructors advance position, through their ref parameter. Each of
            // them must consume at least one character, or this loop never ends.
            for (int position = 0; position < _chars.Length; )
            {
                // タグ
                if (_chars[position] == '<')
                {
                    // Skips the '<' so that SpecialTag.Matches and both tag constructors start at
                    // the character after it.
                    ++position;
                    // Special tags are tested first. Anything else that follows a '<' is read as
                    // an element tag.
                    if (SpecialTag.Matches(_chars, position))
                    {
                        Token tag = new SpecialTag(_chars, ref position);
                        _tokens.Add(tag);
                        _tagTokens.Add(tag);
                        continue;
                    }
                    // 要素のタグ
                    Token element = new MarkupTag(_chars, ref position);
                    _tokens.Add(element);
                    _elementTokens.Add(element);
                    continue;
                }
                // タグ以外
                Token text = new TextToken(_chars, ref position);
                _tokens.Add(text);
                _textTokens.Add(text);
            }
        }
    }
}
