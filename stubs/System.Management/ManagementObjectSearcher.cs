// Stand-in for WMI (System.Management): there is no WMI here. "SELECT * FROM <class>" is answered
// with the instances listed in <class>.txt in the folder that the environment variable WMI_DATA
// names, one a line, the line being the instance's Name; without the variable or the file there
// are none. Name is the only property.
using System;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
	public class ManagementObjectSearcher : System.ComponentModel.Component
	{
		private string queryString;

		public ManagementObjectSearcher(string queryString)
		{
			this.queryString = queryString;
		}

		public ManagementObjectCollection Get()
		{
			ManagementObjectCollection instances = new ManagementObjectCollection();
			string folder = Environment.GetEnvironmentVariable("WMI_DATA");
			string[] words = queryString.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			string file = Path.Combine(folder ?? "", words[words.Length - 1] + ".txt");
			if (folder != null && File.Exists(file))
			{
				foreach (string name in File.ReadAllLines(file))
					if (name.Trim() != "")
						instances.Add(new ManagementObject(name.Trim()));
			}
			return instances;
		}
	}

	public class ManagementObjectCollection : List<ManagementObject>, IDisposable
	{
		public void Dispose()
		{
			Clear();
		}
	}

	public class ManagementObject
	{
		/// <summary>The instance's properties by name; another name than Name is not found.</summary>
		public Dictionary<string, PropertyData> Properties = new Dictionary<string, PropertyData>();

		internal ManagementObject(string name)
		{
			Properties.Add("Name", new PropertyData(name));
		}
	}

	public class PropertyData
	{
		public object Value { get; private set; }

		internal PropertyData(object value)
		{
			Value = value;
		}
	}
}
