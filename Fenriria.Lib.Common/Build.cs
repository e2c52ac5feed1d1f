namespace Fenriria.Lib.Common
{
	/// <summary>
	/// Constant assembly metadata shared by the projects.
	/// </summary>
	public static class Build
	{
		public const string AssemblyCompany = "Example Medical Systems Ltd.";
		public const string AssemblyCopyright = "Copyright © Example Medical Systems Ltd. (2017)";
	}
}
