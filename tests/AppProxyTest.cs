/*
 * Resets and seeds the tables over ODBC before each test, then runs CreateMtDiff and checks the
 * outcome with plain queries. The checks cover the new document number, the header, the difference
 * lines and which quantities got marked posted.
 */
using System;
using System.Configuration;
using System.Data.Odbc;
using Obdalin.Framework;
using Obdalin.DBAccess;
using Obdalin.Applib.APMT0C;
using Xunit;

namespace Obdalin.Applib.APMT0C.Tests
{
	/// <summary>
	/// CreateMtDiff on the database of setup.sh
	/// </summary>
	public class AppProxyTest
	{
		const string strLines="select string_agg(d.mt_area||d.cu_no||d.pt_no||':'||d.mt_qty, ',' order by d.mt_area,d.cu_no,d.mt_qty) "+
			"from htmt03d1 d join htmt03h h on d.guid=h.guid and d.mt_list=h.mt_list and d.mt_code=h.mt_code and d.ht_type=h.ht_type";
		/// <summary>
		/// Lists each quantity with its rtd_post flag, and a null flag reads as N.
		/// </summary>
		const string strPosted="select string_agg(mt_cdqty||isnull(rtd_post,'N'), ',' order by mt_cdqty) from mesmt20d1";
		readonly string strToday;

		// warehouse W1 holds areas A1 and A2, W2 holds B1
		public AppProxyTest()
		{
			Sql("delete from mespb17h; delete from mesmt20h; delete from mesmt20d1; delete from mesmt21h; delete from htmt03h; delete from htmt03d1;"+
				"insert into mespb17h values ('A1','W1'),('A2','W1'),('B1','W2');"+
				"insert into mesmt20h values ('L1','202612','W1'),('L2','202612','W2');"+
				"insert into mesmt20d1 (mt_list,mt_ym,mt_area,cu_no,pt_no,mt_cdqty,rtd_post,cnl_yn) values "+
				"('L1','202612','A1','C1','P1',5,null,null),('L1','202612','A1','C1','P1',3,'N','N'),('L1','202612','A1','C2','P1',4,null,null),"+
				"('L1','202612','A2','C1','P2',6,null,null),('L1','202612','A1','C1','P1',100,null,'Y'),('L1','202612','A1','C1','P1',1000,'Y',null),"+
				"('L2','202612','B1','C1','P1',7,null,null);"+
				"insert into mesmt21h (mt_ym,mt_area,cu_no,pt_no,mt_qty) values ('202612','A1','C1','P1',2),('202611','A1','C1','P1',50),('202612','B1','C1','P1',9)");
			// The expected numbers use the database's own date.
			strToday=Sql("select to_char(sysdate,'yyyymmdd') from dual").ToString();
		}

		/// <summary>
		/// Each query opens its own connection, so it sees only committed rows.
		/// </summary>
		static object Sql(string strSql)
		{
			using (OdbcConnection conn=new OdbcConnection(ConfigurationManager.AppSettings["ConnectionString"]))
			{
				conn.Open();
				return new OdbcCommand(strSql,conn).ExecuteScalar();
			}
		}

		static ExchData Input(string mt_area, string cu_no)
		{
			ExchTable exMTOA=new ExchTable();
			exMTOA["mt_ym"]="202612";
			exMTOA["mt_date"]="2026/12/14";
			exMTOA["mt_whno"]="W1";
			exMTOA["mt_area"]=mt_area;
			exMTOA["cu_no"]=cu_no;
			ExchData exData=new ExchData();
			exData["MTOAC"]=exMTOA;
			return exData;
		}

		[Fact]
		public void CreatesTheDocumentOfTheWarehouseAndMonth()
		{
			ExchData exResult=new AppProxy().CreateMtDiff(Input("",""));

			Assert.Equal("MTK"+strToday+"0001",exResult["mt_list"]);
			Assert.Equal("K|MTK"+strToday+"0001|2026/12/14|W1|2",Sql("select mt_code||'|'||mt_list||'|'||mt_date||'|'||mt_whno||'|'||ht_type from htmt03h"));
			// A1C1P1 sums 5 and 3 to 8, skipping the cancelled 100 and the already posted 1000.
			// Its 202612 count of 2 gives the line -2. The 202611 row and warehouse W2 are left
			// out.
			Assert.Equal("A1C1P1:-2,A1C1P1:8,A1C2P1:4,A2C1P2:6",Sql(strLines));
			// Only the counted W1 quantities flip to Y; 7 from W2 and the cancelled 100 stay N.
			Assert.Equal("3Y,4Y,5Y,6Y,7N,100N,1000Y",Sql(strPosted));
		}

		[Fact]
		public void FiltersAreaAndCustomerAndNumbersOnInsideACallersTransaction()
		{
			// Called through AppProxy, the work is committed before the queries below read it.
			Assert.Equal("MTK"+strToday+"0001",new AppProxy().CreateMtDiff(Input("A1","C1"))["mt_list"]);
			Assert.Equal("A1C1P1:-2,A1C1P1:8",Sql(strLines));
			// Quantities 4 and 6 fall outside the filter, so they stay unposted.
			Assert.Equal("3Y,4N,5Y,6N,7N,100N,1000Y",Sql(strPosted));

			DbAccess odb=new DbAccess(Input("A2",""));
			odb.BeginTran();
			object objList=new Appmt20(odb).CreateMtDiff()["mt_list"];
			odb.Rollback();
			odb.Close();
			// The committed 0001 header makes this number 0002, and after Rollback only that
			// header remains.
			Assert.Equal("MTK"+strToday+"0002",objList);
			Assert.Equal(1,Convert.ToInt32(Sql("select count(*) from htmt03h")));
		}

		[Fact]
		public void WritesNothingAndRaisesTheErrorWithoutInput()
		{
			Exception ex=Assert.ThrowsAny<Exception>(() => new AppProxy().CreateMtDiff(new ExchData()));

			Assert.IsType<NullReferenceException>(ex.InnerException);
			// The failed call writes no header or line and changes no flag.
			Assert.Equal(0,Convert.ToInt32(Sql("select (select count(*) from htmt03h)+(select count(*) from htmt03d1)")));
			Assert.Equal("3N,4N,5N,6N,7N,100N,1000Y",Sql(strPosted));
		}
	}
}
