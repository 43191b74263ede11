// Stand-in for Parse: a named file of bytes; SaveAsync keeps it in this run's memory; with no server it never gets a Url.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseFile
	{
		// Every file saved in this run, in order.
		public static readonly List<ParseFile> Saved = new List<ParseFile>();

		static void ResetStandIn()
		{
			Saved.Clear();
		}

		public ParseFile(string name, byte[] data)
		{
			Name = name;
			Bytes = data;
		}

		public string Name { get; private set; }
		public byte[] Bytes { get; private set; }
		public Uri Url { get; private set; }

		public Task SaveAsync()
		{
			if (!Saved.Contains(this))
			{
				Saved.Add(this);
			}
			return Task.CompletedTask;
		}
	}
}
