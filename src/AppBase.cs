using System;
using Obdalin.Framework;
using Obdalin.DBAccess;

namespace Obdalin.APCommon
{
	/// <summary>
	/// Base of the application classes: database access and error reporting
	/// </summary>
	public class AppBase
	{
		protected DbAccess Odb;

		#region Constructor
		public AppBase(ExchData exData) : this(new DbAccess(exData))
		{
		}
		public AppBase(DbAccess odb)
		{
			Odb=odb;
		}
		#endregion

		protected void OnAppBaseError(Exception ex, string strMsg)
		{
			throw new ApplicationException(string.IsNullOrEmpty(strMsg) ? ex.Message : strMsg, ex);
		}
	}
}
