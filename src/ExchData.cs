using System;
using System.Collections;

namespace Obdalin.Framework
{
	/// <summary>
	/// Named values exchanged between client and server
	/// </summary>
	[Serializable]
	public class ExchData
	{
		private Hashtable htValues=new Hashtable();

		public object this[string strName]
		{
			get { return htValues[strName]; }
			set { htValues[strName]=value; }
		}
	}
}
