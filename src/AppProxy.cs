using System;
using System.Security;
using System.Runtime.Remoting.Channels; 
using System.Runtime.Remoting.Lifetime; 
using Obdalin.Framework;
using Obdalin.DBAccess;
using Obdalin.APCommon;


namespace Obdalin.Applib.APMT0C
{
	/// <summary>
	/// Client side proxy for MtAccount server application
	/// </summary>
	public class AppProxy:MarshalByRefObject
	{
		public ExchData CreateMtDiff(ExchData exData)
		{
			// Each call builds a fresh Appmt20 from the request data, so no state carries between
			// calls.
			Appmt20 app=new Appmt20(exData);
			return app.CreateMtDiff();
		}	
	}
}
