// The start: plays Unity's part (runs frames, reads commands) and no more.
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		Console.WriteLine("host: nothing to start yet");
		return 0;
	}
}
