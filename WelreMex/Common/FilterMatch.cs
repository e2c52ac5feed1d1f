/*
 * Parses a filter expression into a tree of match nodes and tests a row's cells against that tree.
 * OR binds loosest, then AND, then a leading NOT. Braces around a whole piece group a nested
 * expression, and any other piece becomes a text atom with an optional "COLn:" column prefix.
 * Match walks the tree over the row's cells. ListMatches gathers the atom texts that sit outside
 * NOT branches.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreMex.Common
{
    abstract class FilterMatch
    {
        /// <summary>
        /// Null or empty text gives a null tree, so callers must handle having no matcher.
        /// </summary>
        public static FilterMatch Parse(string s)
        {
            return string.IsNullOrEmpty(s) ? null : ParseOr(s);
        }

        /// <summary>
        /// Braces group only when they wrap the whole piece, and "{a OR b}" is parsed again from
        /// the top as "a OR b"; anything else is a plain atom.
        /// </summary>
        public static FilterMatch ParseCurly(string s) => (s.StartsWith("{") && s.EndsWith("}")) ? ParseOr(s.Substring(1, s.Length - 2)) : ParseAtom(s);

        private static FilterMatch ParseAnd(string s)
        {
            var list = Split(s, " AND ");

            if (list.Count == 1)
                return ParseNot(list[0]);

            var match = new FilterMatchAnd();
            foreach(var item in list)
            {
                match.List.Add(ParseNot(item));
            }
            return (match.List.Count > 0) ? match : null;
        }


        private static FilterMatch ParseAtom(string s)
        {
            var result = new FilterMatchInclude();

            var ix = s.IndexOf(':');
            // Column numbers are 1-based in the text. "COL3:abc" gives ColIndex 2 and Text "abc".
            // "COL:x" fails the ix > 3 test, so the whole string stays as the text. "COL0:x" gives
            // -1, which searches every cell.
            if (s.StartsWith("COL") && ix > 3 && int.TryParse(s.Substring(3, ix - 3), out var col))
            {
                result.ColIndex = col - 1;
                s = s.Substring(ix + 1);
            }
            result.Text = s;
            return result;
        }

        
        /// <summary>
        /// NOT must be uppercase and followed by exactly one space; "NOT {a OR b}" negates the
        /// whole grouped expression.
        /// </summary>
        private static FilterMatch ParseNot(string s) => s.StartsWith("NOT ") 
            ? new FilterMatchExclude() { Mismatch = ParseCurly(s.Substring(4)) } 
            : ParseCurly(s);


        /// <summary>
        /// "a AND b OR c" splits into "a AND b" and "c", so AND groups are evaluated inside each OR
        /// branch; null branches are dropped.
        /// </summary>
        private static FilterMatch ParseOr(string s)
        {
            var list = Split(s, " OR ");

            if (list.Count == 1)
                return ParseAnd(list[0]);

            var match = new FilterMatchOr();
            foreach(var item in list)
            {
                var listItem = ParseAnd(item);
                if (listItem != null)
                    match.List.Add(listItem);
            }
            return (match.List.Count > 0) ? match : null;
        }


        /// <summary>
        /// Splits only at separators outside braces, and matching is case-sensitive. For example,
        /// Split("a OR {b OR c}", " OR ") gives "a" and "{b OR c}". The scan stops where the
        /// separator can no longer fit. Empty pieces between adjacent separators are skipped.
        /// </summary>
        private static List<string> Split(string s, string separator)
        {
            var list = new List<string>();
            int brace = 0, _iStart = 0;
            var l = separator.Length;
            for (int i = 0; i <= s.Length - l; i++)
                switch (s[i])
                {
                    case '{': ++brace; break;
                    case '}': if (brace > 0) --brace; break;
                    default:
                        if (brace == 0 && s[i] == separator[0] && s.IndexOf(separator, i) == i)
                        {
                            if (_iStart < i)
                                list.Add(s.Substring(_iStart, i - _iStart));
                            _iStart = i + separator.Length;
                        }
                        break;
                }
            // With no split the whole string is returned, even if it is empty; an empty last piece,
            // as after a trailing separator, is skipped like the others.
            if (_iStart == 0 || _iStart < s.Length)
                list.Add((_iStart == 0) ? s : s.Substring(_iStart, s.Length - _iStart));
            return list;
        }


        /// <summary>
        /// Returns the texts of atoms that are reachable without passing through a NOT.
        /// </summary>
        public abstract List<string> ListMatches();


        /// <summary>
        /// The list holds one row's cells, in column order.
        /// </summary>
        public abstract bool Match(List<string> sl);
    }


    abstract class FilterMatchList : FilterMatch
    {
        public FilterMatchList()
        {
            List = new List<FilterMatch>();
        }


        public override List<string> ListMatches()
        {
            var l =  new List<string>();
            foreach (var item in List)
                l.AddRange(item.ListMatches());
            return l;
        }


        public List<FilterMatch> List { get; private set; }
    }


    class FilterMatchAnd : FilterMatchList
    {
        /// <summary>
        /// True only when every child matches, so an empty list matches everything.
        /// </summary>
        public override bool Match(List<string> sl) => !List.Any(match => !match.Match(sl));
    }


    class FilterMatchOr : FilterMatchList
    {
        /// <summary>
        /// True when any child matches, so an empty list matches nothing.
        /// </summary>
        public override bool Match(List<string> sl) => List.Any(match => match.Match(sl));
    }


    class FilterMatchExclude : FilterMatch
    {
        /// <summary>
        /// Excluded texts are never reported, because a row passes this node only when the text is
        /// absent.
        /// </summary>
        public override List<string> ListMatches() => new List<string>();
        

        public override bool Match(List<string> sl) => !Mismatch.Match(sl);


        public FilterMatch Mismatch { get; set; }
    }


    class FilterMatchInclude : FilterMatch
    {
        public FilterMatchInclude()
        {
            ColIndex = -1;
        }


        public override List<string> ListMatches() => new List<string>() { Text };


        /// <summary>
        /// This is a case-insensitive substring test, and null cells never match. A column outside
        /// the row searches every cell: ColIndex 5 on a 3-cell row checks all three. An empty Text
        /// matches any non-null cell.
        /// </summary>
        public override bool Match(List<string> sl) => (ColIndex < 0 || ColIndex >= sl.Count)
            ? sl.Any(s => s?.IndexOf(Text, StringComparison.OrdinalIgnoreCase) > -1)
            : sl[ColIndex]?.IndexOf(Text, StringComparison.OrdinalIgnoreCase) > -1;


        public int ColIndex { get; set; }


        public string Text { get; set; }
    }
}
