using System;
using System.Drawing;
using System.IO;
using Newtonsoft.Json;

namespace EWatchView
{
	/// <summary>
	/// The viewer's settings, kept as JSON in etc/EWatchView.config.json beside the executable.
	/// </summary>
	public class Configuration
	{
		public string HostAndPort { get; set; }
		public string FontName { get; set; }
		public float FontSize { get; set; }
		/// <summary>
		/// ARGB value of the colour new entries are drawn in.
		/// </summary>
		public int HilightColorInt { get; set; }
		public int HilightSeconds { get; set; }
		
		public Configuration()
		{
			HostAndPort = "localhost:31301";
			FontName = SystemFonts.DefaultFont.Name;
			FontSize = 12;
			HilightColorInt = Color.Red.ToArgb();
			HilightSeconds = 10;
		}
		
		static string FilePath
		{
			get
			{
				return Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "etc"), "EWatchView.config.json");
			}
		}
		
		/// <summary>
		/// A missing file gives the defaults.
		/// </summary>
		public static Configuration Load()
		{
			if (!File.Exists(FilePath))
			{
				return new Configuration();
			}
			return JsonConvert.DeserializeObject<Configuration>(File.ReadAllText(FilePath));
		}
		
		public void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented));
		}
	}
}
