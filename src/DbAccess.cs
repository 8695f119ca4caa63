/*
 * Wraps one connection, picked by the DbType setting, and a transaction that nested callers share.
 * BeginTran and Commit keep a depth count, so only the outermost pair opens and commits the
 * transaction. Every command built by Command joins the current transaction, and Close leaves the
 * connection open while a transaction is pending.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Odbc;
using System.Data.OracleClient;
using System.Data.SqlClient;
using Obdalin.Framework;

namespace Obdalin.DBAccess
{
	/// <summary>
	/// Connection and transaction of one call, set up from App.config
	/// </summary>
	public class DbAccess
	{
		public readonly ExchData GetParam;
		public readonly ExchData SendParam=new ExchData();
		public readonly TagDBType DbType;
		private IDbConnection conn;
		private IDbTransaction tran;
		private int nTran;

		#region Constructor
		public DbAccess(ExchData exData)
		{
			GetParam=exData;
			DbType=(TagDBType)Enum.Parse(typeof(TagDBType),ConfigurationManager.AppSettings["DbType"]);
			string strConn=ConfigurationManager.AppSettings["ConnectionString"];
			switch (DbType)
			{
				case TagDBType.ORACLE8:
					conn=new OracleConnection(strConn);
					break;
				case TagDBType.SQLSERVER:
					conn=new SqlConnection(strConn);
					break;
				default:
					conn=new OdbcConnection(strConn);
					break;
			}
		}
		#endregion

		#region Methods
		// A caller's open transaction is joined: only the outermost Commit commits.
		public void BeginTran()
		{
			// Two BeginTran calls raise the depth to 2 but open only one transaction, and only the
			// second of two Commit calls commits it.
			if (nTran++==0)
			{
				if (conn.State!=ConnectionState.Open)
				{
					conn.Open();
				}
				tran=conn.BeginTransaction();
			}
		}

		public void Commit()
		{
			if (--nTran==0)
			{
				tran.Commit();
				tran=null;
			}
		}

		/// <summary>
		/// Ends the whole transaction at once and resets the depth to zero, however deep the
		/// nesting.
		/// </summary>
		public void Rollback()
		{
			if (tran!=null)
			{
				tran.Rollback();
			}
			tran=null;
			nTran=0;
		}

		public void Close()
		{
			if (nTran==0)
			{
				conn.Close();
			}
		}

		// Placeholder of the i-th value of ExecuteScalar in this kind's SQL
		public string ParamMark(int i)
		{
			switch (DbType)
			{
				case TagDBType.ORACLE8:
					return ":p"+i;
				case TagDBType.SQLSERVER:
					return "@p"+i;
				default:
					return "?";
			}
		}

		public object ExecuteScalar(string strSql, params object[] values)
		{
			IDbCommand cmd=Command(strSql);
			for (int i=0;i<values.Length;i++)
			{
				IDbDataParameter par=cmd.CreateParameter();
				// The names p0, p1 and so on match ParamMark. ODBC's "?" marks bind by position,
				// so the values must follow the order of the marks.
				par.ParameterName="p"+i;
				par.Value=values[i];
				cmd.Parameters.Add(par);
			}
			return cmd.ExecuteScalar();
		}

		public int ExecuteNonQuery(string strSql)
		{
			return Command(strSql).ExecuteNonQuery();
		}

		private IDbCommand Command(string strSql)
		{
			IDbCommand cmd=conn.CreateCommand();
			cmd.CommandText=strSql;
			cmd.Transaction=tran;
			return cmd;
		}
		#endregion
	}
}
