/*
 * Reads logs made of XML Container elements, which may span several lines and several batches.
 * ProcessNewLines gathers lines from one starting with "<Container" up to one ending with
 * "</Container>" and parses them. It stores the Tag and Group attributes plus the whole element as
 * entry data, and uses the TimeStamp attribute as the entry time. Analyze runs inside
 * CommonThread.Run: it re-parses that stored element, or for entries with fewer values builds an
 * Entry element from the column names. It then returns the formatted XML through
 * CommonThread.Synchronize.
 */
using Fenriria.Lib.Common;
using WelreMex.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace WelreMex.FenririaProLog2
{
	internal class ProLog2LxmlParser : LogParser
	{
		private const bool XmlTag = true;

		/// <summary>
		/// Persists across batches, so a container split between two calls is completed in the
		/// later one.
		/// </summary>
		private readonly List<string> m_OpenLines = new List<string>();

		public ProLog2LxmlParser(LogSource source, string[] header) :
			base(source, header)
		{
			var tags = new[] { "TimeStamp", "Tag", "Group", "Message" };
			m_Context = new LogContext(tags);
		}

		public static bool CanHandleSource(LogSource source, string[] header)
		{
			// Any first line containing "Container" is accepted.
			return source != null && header != null && header.Length > 0 && header[0].Contains("Container");
		}

		public static string[] SupportedFileTypes()
		{
			return new string[] { ".lxml" };
		}

		protected override void Analyze(LogEntry entry, Action<LogAnalysis> callback)
		{
			CommonThread.Run(() =>
				{
					var result = new LogAnalysis(entry);
					// Entries built by ProcessNewLines have three values, the third being the
					// element's XML.
					if (entry.Data.Count > 2)
					{
						try
						{
							var doc = new XmlDocument();
							var text = entry.Data[2];

							// Wrapping the text in a Root element gives the fragment a single
							// document element for LoadXml.
							text = string.Format("<Root>{0}</Root>", text);
							doc.LoadXml(text);

							result.Subject = doc.DocumentElement;
							var textBuilder = new StringBuilder();
							using (var writer = new Utf8Writer(textBuilder))
								doc.Save(writer);

							result.Text = textBuilder.ToString();
						}
						catch (Exception ex)
						{
							// On any parse or save failure, the exception text is shown instead of
							// XML.
							result.Text = ex.ToString();
						}
					}
					else
					{
						try
						{
							var doc = new XmlDocument();
							var textBuilder = new StringBuilder();
							textBuilder.Append("<Root>\r\n");
							textBuilder.Append("  <Entry\r\n");
							// The first attribute is the entry time, named after column 0.
							textBuilder.AppendFormat("    {0}=\"{1}\"\r\n", m_Context.Columns[0], entry.TimeStamp);
							for (var index = 1; index < m_Context.Columns.Length; index++)
							{
								var value = "";
								// Column n reads data value n-1 because the time is not stored in
								// Data. Columns without a value get an empty string.
								if (index <= entry.Data.Count)
									value = entry.Data[index - 1];

								textBuilder.AppendFormat("    {0}=\"{1}\"\r\n", m_Context.Columns[index], value);
							}
							textBuilder.Append("  />\r\n");
							textBuilder.Append("</Root>\r\n");

							doc.LoadXml(textBuilder.ToString());
							result.Subject = doc.DocumentElement;
							textBuilder = new StringBuilder();
							using (var writer = new Utf8Writer(textBuilder))
								doc.Save(writer);

							result.Text = textBuilder.ToString();
						}
						catch (Exception ex)
						{
							result.Text = ex.ToString();
						}
					}

					CommonThread.Synchronize(() => callback.Invoke(result));
				});
		}

		protected override void ProcessNewLines(List<string> lines)
		{
			var entries = new List<LogEntry>();
			foreach (var line in lines)
			{
				if (!string.IsNullOrEmpty(line))
				{
					var openNew = line.StartsWith("<Container");
					// A new opening tag discards any unfinished lines gathered before it.
					if (openNew)
						m_OpenLines.Clear();

					m_OpenLines.Add(line);

					if (line.EndsWith("</Container>"))
					{
						try
						{
							var entry = CreateEntry();
							var xml = string.Join("\r\n", m_OpenLines);
							var node = System.Xml.Linq.XElement.Parse(xml);

							var timestamp = (string)node.Attribute("TimeStamp");

							try
							{
								// Keeps the text before the first '+'. Without a '+', IndexOf
								// returns -1, Substring throws, the error is printed, and the full
								// value is parsed instead.
								timestamp = timestamp.Substring(0, timestamp.IndexOf('+'));
							}
							catch (Exception ex)
							{
								Console.WriteLine(ex.ToString());
							}
							
							// If the attribute is missing, this parse throws and the outer catch
							// drops the whole container.
							entry.TimeStamp = DateTime.Parse(timestamp);

							var tag = (string)node.Attribute("Tag");

							entry.Data.Add(tag);
							var group = (string)node.Attribute("Group");

							entry.Data.Add(group);
							entry.Data.Add(node.ToString());

							entries.Add(entry);
						}
						catch (Exception e)
						{
							Console.Error.WriteLine(e.ToString());
						}
					}
				}
			}

			if (entries.Count > 0)
			{
				ProcessNewEntries(entries);
			}
		}
	}


}
