/*
 * Computes AvalonEdit folding regions for brace-delimited blocks on a background CommonThread and
 * hands them to a FoldingManager. UpdateFoldings takes a snapshot of the text, aborts any earlier
 * run and starts a new one that scans the braces recursively. A run delivers its result through
 * CommonThread.Synchronize only if it is still the one stored in m_FoldingThread when it finishes.
 */
using System;
using System.Collections.Generic;

using Fenriria.Lib.Common;

using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;

namespace WelreMex.UI
{
	class JsonFoldingStrategy
	{
		private CommonThread m_FoldingThread;

		public void UpdateFoldings(FoldingManager manager, TextDocument document)
		{
			var text = document.Text;
			// The lock guards m_FoldingThread, which both this method and a finishing worker read
			// and replace.
			lock (this)
			{
				m_FoldingThread?.Abort();

				m_FoldingThread = new CommonThread((ct) =>
				{
					var newFoldings = CreateNewFoldings(ct, text, out var firstErrorOffset);
					var sync = false;
					lock (this)
					{
						// If a newer call has replaced the field, this run's result is stale and
						// is dropped.
						if (m_FoldingThread == ct)
						{
							m_FoldingThread = null;
							sync = true;
						}
					}
					if (sync)
					{
						CommonThread.Synchronize(() => manager.UpdateFoldings(newFoldings, firstErrorOffset));
					}
				}, false);
			}
		}

		private IEnumerable<NewFolding> CreateNewFoldings(CommonThread ct, string s, out int firstErrorOffset)
		{
			// No error position is ever detected, so -1 is always reported.
			firstErrorOffset = -1;
			var ni = new List<NewFolding>();
			var end = -1;
			do
			{
				// Every top-level block gets its foldings, e.g. each object of a top-level array.
				end = CreateNewFoldings(ct, ni, s, end + 1);
			}
			while (end > -1);
			return ni;
		}

		/// <summary>
		/// Foldings are appended as each '{' is found, so the list stays ordered by StartOffset;
		/// for "{a{b}c}" this adds 1–6, then 3–4, and returns 6.
		/// </summary>
		private static int CreateNewFoldings(CommonThread ct, List<NewFolding> foldings, string s, int start)
		{
			var i = start;
			while (i < s.Length)
			{
				if (s[i] == '{')
					break;
				// A '}' before any '{' ends the enclosing block, and the caller's loop stops.
				if (s[i] == '}')
					return -1;

				i++;
			}

			if (i > -1 && i < s.Length)
			{
				var fs = new NewFolding() { StartOffset = i + 1 };
				foldings.Add(fs);
				var ni = i;
				int j;
				do
				{
					j = ni + 1;
					ni = CreateNewFoldings(ct, foldings, s, j);
				}
				while (ni > -1);

				fs.EndOffset = s.IndexOf("}", j);

				if (fs.EndOffset < 0)
				{
					// An unclosed block gets no folding and yields -1, while its closed inner
					// blocks keep theirs.
					foldings.Remove(fs);
				}
				else
				{
					return fs.EndOffset;
				}
			}

			return -1;
		}
	}
}
