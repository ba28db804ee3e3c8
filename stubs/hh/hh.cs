// Stand-in for hh.exe, Windows' HTML Help viewer: prints the help file and topic it is asked to
// open ("<file>::<topic>") and exits. The help content itself is not here.
using System;

class HH
{
	static void Main(string[] args)
	{
		string[] parts = string.Join(" ", args).Split(new string[] { "::" }, 2, StringSplitOptions.None);
		Console.WriteLine("hh: help file {0}, topic {1}", parts[0], parts.Length > 1 ? parts[1] : "");
	}
}
