using System;

public static class Program
{
	public static int Main(string[] args)
	{
		string dataDir = null;
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args [i] == "--data") {
				dataDir = args [i + 1];
			}
		}
		Device.Setup (dataDir);
		Device.Start ();
		string line;
		while (!Device.HasQuit && (line = Console.ReadLine ()) != null) {
			Console.Write (Device.Command (line));
		}
		if (!Device.HasQuit) {
			Device.Command ("quit");
		}
		return 0;
	}
}
