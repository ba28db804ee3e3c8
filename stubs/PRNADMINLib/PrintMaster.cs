// Stand-in for PRNADMINLib, the COM type library of Windows' prnadmin.dll, for the spooler's
// printer connections: there is no COM and no spooler here, so it prints the connection it adds.
using System;

namespace PRNADMINLib
{
	public interface IPrintMaster
	{
		void PrinterConnectionAdd(string bstrConnection);
	}

	public class PrintMasterClass : IPrintMaster
	{
		public void PrinterConnectionAdd(string bstrConnection)
		{
			Console.WriteLine("PrinterConnectionAdd: connection to {0} added", bstrConnection);
		}
	}
}
