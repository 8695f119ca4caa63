/*
 * Publishes AppProxy over a TCP Remoting channel on the configured port and reaches it through a
 * proxy on localhost. It calls CreateMtDiff once, with the command-line arguments packed into an
 * ExchTable under "MTOAC". It then prints the returned mt_list and exits 0, or prints the error
 * message and exits 1.
 */
using System;
using System.Configuration;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Obdalin.Framework;
using Obdalin.Applib.APMT0C;

namespace Obdalin.Host
{
	/// <summary>
	/// Stand-in for the application server: publishes AppProxy over Remoting and calls it once
	/// </summary>
	class Program
	{
		static int Main(string[] args)
		{
			string strPort=ConfigurationManager.AppSettings["Port"];
			ChannelServices.RegisterChannel(new TcpChannel(int.Parse(strPort)),false);
			RemotingConfiguration.RegisterWellKnownServiceType(typeof(AppProxy),"AppProxy",WellKnownObjectMode.SingleCall);
			AppProxy proxy=(AppProxy)Activator.GetObject(typeof(AppProxy),"tcp://localhost:"+strPort+"/AppProxy");

			// mt_ym mt_date mt_whno [mt_area] [cu_no]
			string[] strNames={"mt_ym","mt_date","mt_whno","mt_area","cu_no"};
			ExchTable exMTOA=new ExchTable();
			for (int i=0;i<strNames.Length;i++)
			{
				// Missing arguments become empty strings, so two arguments fill mt_ym and mt_date
				// and leave the other three empty.
				exMTOA[strNames[i]]=i<args.Length ? args[i] : "";
			}
			ExchData exData=new ExchData();
			exData["MTOAC"]=exMTOA;
			try
			{
				Console.WriteLine(proxy.CreateMtDiff(exData)["mt_list"]);
				return 0;
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex.Message);
				return 1;
			}
		}
	}
}
