namespace Beldero.Utils
{
	public static class FileUtils
	{
		// The path without its last part: "a/b/c" gives "a/b", "c" gives "".
		public static string StripFilename(string path)
		{
			if (path == null) return null;
			int i = path.LastIndexOfAny(new[] { '/', '\\' });
			return i < 0 ? "" : path.Substring(0, i);
		}
	}
}
