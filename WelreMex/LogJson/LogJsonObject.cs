using System;

namespace WelreMex.LogJson
{
	/// <summary>
	/// One line of a .logjson file as Newtonsoft reads it.
	/// </summary>
	internal class LogJsonObject
	{
		public DateTime TimeStamp { get; set; }

		public string Text { get; set; }
	}
}
