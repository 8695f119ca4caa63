using System;
using Obdalin.DBAccess;

namespace Obdalin.APCommon
{
	/// <summary>
	/// Shared server routines
	/// </summary>
	public class Serverlib
	{
		// Next number: sysCode+typeCode+yyyyMMdd of workdate+4-digit serial, one above the highest
		// in table among rows whose leading keyFields (the last holds the number) equal keyValues
		public static string AutoNOA(DbAccess odb, string workdate, string sysCode, string typeCode, string table, string keyFields, string keyValues)
		{
			string strPrefix=sysCode+typeCode+Convert.ToDateTime(workdate).ToString("yyyyMMdd");
			string[] strFields=keyFields.Split(',');
			string[] strValues=keyValues.Split(',');
			string strNoField=strFields[strFields.Length-1];
			object[] values=new object[strFields.Length];
			values[0]=strPrefix+"%";
			string strSql="select max("+strNoField+") from "+table+" where "+strNoField+" like "+odb.ParamMark(0);
			for (int i=1;i<strFields.Length;i++)
			{
				strSql+=" and "+strFields[i-1]+"="+odb.ParamMark(i);
				values[i]=strValues[i-1];
			}
			object objMax=odb.ExecuteScalar(strSql,values);
			int nSerial=objMax is DBNull ? 1 : int.Parse(objMax.ToString().Substring(strPrefix.Length))+1;
			return strPrefix+nSerial.ToString("0000");
		}
	}
}
