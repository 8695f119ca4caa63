/*
 * Builds a stock-difference document for one month and warehouse inside a single database
 * transaction. Filter values come from the MTOAC parameter table, and the server date is used to
 * allocate a document number. A header row goes into htmt03h, then detail rows go into htmt03d1,
 * and finally the source mesmt20d1 rows are flagged as posted. On success the new number is stored
 * in SendParam under mt_list. On any exception the work is rolled back and the error is passed to
 * OnAppBaseError. The connection is closed and SendParam is returned in both cases.
 */
using System;
using System.Resources;
using Obdalin.Framework;
using Obdalin.DBAccess;
using Obdalin.APCommon;

namespace Obdalin.Applib.APMT0C {
	/// <summary>
	/// Summary description for Appmt20.
	/// </summary>
	public class Appmt20 : AppBase
	{
		#region Constructor
		public Appmt20(ExchData exData) : base(exData)
		{
		}
		public Appmt20(DbAccess odb) : base(odb)
		{
		}
		#endregion 

		#region Methods
		
		/// <summary>
		/// CreateMtDiff
		/// </summary>
		public ExchData CreateMtDiff()
		{
            // Closes one quoted literal, adds a comma and opens the next, so values joined with it
            // come out as 'a','b' inside the header insert.
            string strSeparator = @"','";
			try
			{
				// One transaction covers the header insert, the detail insert and the posting
				// update, and it ends in either Commit or the catch's Rollback.
				Odb.BeginTran();

                //单据信息
                ExchTable exMTOA = (ExchTable)Odb.GetParam["MTOAC"];
				// Each value has its single quotes doubled because it is pasted into SQL text as a
				// quoted literal.
				string mt_ym=exMTOA["mt_ym"].ToString().Replace("'","''");
				string mt_date=exMTOA["mt_date"].ToString().Replace("'","''");
				string mt_whno=exMTOA["mt_whno"].ToString().Replace("'","''");
				string mt_area=exMTOA["mt_area"].ToString().Replace("'","''");
				string cu_no=exMTOA["cu_no"].ToString().Replace("'","''");
				// The fixed code "K" is both the document code column and the "K," key prefix
				// passed to AutoNOA.
				string mt_code="K";                
				string strWhStatement="";
				string strPostStatement="";
				
				// strWhStatement filters the derived table a in the detail insert, while
				// strPostStatement holds only the optional area and customer conditions for the
				// posting update. With mt_area "A1" and an empty cu_no, strPostStatement becomes "
				// and a.mt_area='A1' ".
				strWhStatement=" a.mt_ym='"+mt_ym+"' and a.mt_whno='"+mt_whno+"' ";
				// An empty area or customer adds no condition on that column.
				if (mt_area!="")
				{
					strWhStatement=strWhStatement+" and a.mt_area='"+mt_area+"' ";
					strPostStatement=strPostStatement+" and a.mt_area='"+mt_area+"' ";
				}
				if (cu_no!="")
				{
					strWhStatement=strWhStatement+" and a.cu_no='"+cu_no+"' ";
					strPostStatement=strPostStatement+" and a.cu_no='"+cu_no+"' ";
				}

                //系统时间
                string strSql="select to_char(sysdate,'yyyy/mm/dd') from dual";
				// The Oracle query is the default, and SQL Server style 111 also yields
				// yyyy/mm/dd.
				if (Odb.DbType==TagDBType.SQLSERVER)
				{
					strSql="select convert(varchar(10),getdate(),111)";
				}
				string workdate=Odb.ExecuteScalar(strSql).ToString();

                //单据号
				string list=Serverlib.AutoNOA(Odb,workdate,"MT",mt_code,"htmt03h","mt_code,mt_list",mt_code+",");

                //单据头
				string strguid=Guid.NewGuid().ToString();
                // The new GUID and number tie the header to its detail rows, and ht_type '2' is
                // written on both.
                strSql="insert into htmt03h (guid,mt_code,mt_list,mt_date,mt_whno,ht_type) values( "+
                    @"'"+strguid+"','"+mt_code+strSeparator+list+strSeparator+mt_date+strSeparator+mt_whno+@"','2')";
				Odb.ExecuteNonQuery(strSql);

                //插入单据，以转入成品库存					
				switch (Odb.DbType)
				{
					// One half sums mt_cdqty from mesmt20d1 rows that are not yet posted or
					// cancelled, taking the warehouse from mespb17h by area and the month from
					// mesmt20h. The other half subtracts summed mesmt21h mt_qty. Union all keeps
					// the halves apart and nothing regroups them, so one key can give two detail
					// rows, such as 10 and -4, instead of 6.
					case TagDBType.ORACLE8:
						strSql=" insert into htmt03d1 "+
							@"  (guid,mt_code,mt_list,mt_area,cu_no, frm_no,su_no,el_no,pt_no,lot_no, bin_no,mt_qty,ht_type ) "+
							@"  select '"+strguid+@"' ,'"+mt_code+@"' mt_code,'"+list+@"' mt_list,a.mt_area,a.cu_no, "+
							@" a.frm_no,a.su_no,a.el_no,a.pt_no,a.lot_no,a.bin_no,a.mt_qty,'2' ht_type "+
							@"   from (  select  c.mt_whno,b.mt_ym,a.mt_area,a.cu_no,a.frm_no,a.su_no,a.el_no,a.pt_no,a.lot_no,a.bin_no, sum(nvl(a.mt_cdqty,0)) mt_qty "+ 
							@"    from mesmt20d1 a,   mesmt20h b,   mespb17h c  "+ 
							@"  where a.mt_list=b.mt_list(+)  "+
							@" and a.mt_area=c.mt_area(+)  "+
							@" and nvl(a.rtd_post,'N')<>'Y'   "+
							@" and nvl(a.cnl_yn,'N')<>'Y'  "+
							@"   group by c.mt_whno,b.mt_ym,a.mt_area,a.cu_no,a.frm_no,a.su_no,a.el_no,a.pt_no,a.lot_no,a.bin_no  "+
							@"  union all "+
							@" select  b.mt_whno,a.mt_ym,a.mt_area,a.cu_no,a.frm_no,a.su_no,a.el_no,a.pt_no,a.lot_no,a.bin_no, 0-sum(nvl(a.mt_qty,0)) mt_qty "+ 
							@"   from mesmt21h a,   mespb17h b   where a.mt_area=b.mt_area(+)  "+
							@"   group by b.mt_whno,a.mt_ym,a.mt_area,a.cu_no,a.frm_no,a.su_no,a.el_no,a.pt_no,a.lot_no,a.bin_no   "+
							@"  ) a  where "+strWhStatement;
						break;

					// Same query written with left joins and isnull in place of Oracle's (+) and
					// nvl.
					case TagDBType.SQLSERVER:
						strSql=" insert into htmt03d1 "+
							@"  (guid,mt_code,mt_list,mt_area,cu_no, frm_no,su_no,el_no,pt_no,lot_no, bin_no,mt_qty,ht_type ) "+
							@"  select '"+strguid+@"' ,'"+mt_code+@"' mt_code,'"+list+@"' mt_list,a.mt_area,a.cu_no, "+
							@" a.frm_no,a.su_no,a.el_no,a.pt_no,a.lot_no, a.bin_no,a.mt_qty,'2' ht_type "+
							@"   from (  select  c.mt_whno,b.mt_ym,a.mt_area,a.cu_no,a.frm_no,a.su_no,a.el_no,a.pt_no,a.lot_no,a.bin_no, sum(isnull(a.mt_cdqty,0)) mt_qty "+ 
							@"    from mesmt20d1 a  "+
							@"  left join mesmt20h b on a.mt_list=b.mt_list "+
							@"  left join mespb17h c on a.mt_area=c.mt_area "+
							@" where isnull(a.rtd_post,'N')<>'Y'   "+
							@" and isnull(a.cnl_yn,'N')<>'Y'  "+
							@"   group by c.mt_whno,b.mt_ym,a.mt_area,a.cu_no,a.frm_no,a.su_no,a.el_no,a.pt_no,a.lot_no,a.bin_no  "+
							@"  union all "+
							@" select  b.mt_whno,a.mt_ym,a.mt_area,a.cu_no,a.frm_no,a.su_no,a.el_no,a.pt_no,a.lot_no,a.bin_no, 0-sum(isnull(a.mt_qty,0)) mt_qty "+ 
							@"   from mesmt21h a  "+
							@"  left join mespb17h b on a.mt_area=b.mt_area "+
							@"  group by b.mt_whno,a.mt_ym,a.mt_area,a.cu_no,a.frm_no,a.su_no,a.el_no,a.pt_no,a.lot_no,a.bin_no   "+
							@"  ) a  where "+strWhStatement;
						break;
					// Any other database type gets the SQL Server form.
					default:
						strSql=" insert into htmt03d1 "+
							@"  (guid,mt_code,mt_list,mt_area,cu_no, frm_no,su_no,el_no,pt_no,lot_no, bin_no,mt_qty,ht_type ) "+
							@"  select '"+strguid+@"' ,'"+mt_code+@"' mt_code,'"+list+@"' mt_list,a.mt_area,a.cu_no, "+
							@" a.frm_no,a.su_no,a.el_no,a.pt_no,a.lot_no, a.bin_no,a.mt_qty,'2' ht_type "+
							@"   from (  select  c.mt_whno,b.mt_ym,a.mt_area,a.cu_no,a.frm_no,a.su_no,a.el_no,a.pt_no,a.lot_no,a.bin_no, sum(isnull(a.mt_cdqty,0)) mt_qty "+ 
							@"    from mesmt20d1 a  "+
							@"  left join mesmt20h b on a.mt_list=b.mt_list "+
							@"  left join mespb17h c on a.mt_area=c.mt_area "+
							@" where isnull(a.rtd_post,'N')<>'Y'   "+
							@" and isnull(a.cnl_yn,'N')<>'Y'  "+
							@"   group by c.mt_whno,b.mt_ym,a.mt_area,a.cu_no,a.frm_no,a.su_no,a.el_no,a.pt_no,a.lot_no,a.bin_no  "+
							@"  union all "+
							@" select  b.mt_whno,a.mt_ym,a.mt_area,a.cu_no,a.frm_no,a.su_no,a.el_no,a.pt_no,a.lot_no,a.bin_no, 0-sum(isnull(a.mt_qty,0)) mt_qty "+ 
							@"   from mesmt21h a  "+
							@"  left join mespb17h b on a.mt_area=b.mt_area "+
							@"  group by b.mt_whno,a.mt_ym,a.mt_area,a.cu_no,a.frm_no,a.su_no,a.el_no,a.pt_no,a.lot_no,a.bin_no   "+
							@"  ) a  where "+strWhStatement;
						break;
				}
				// Runs before the posting update, so it still sees these rows as unposted; later
				// runs skip rows flagged 'Y'.
				Odb.ExecuteNonQuery(strSql);


                //更新原始记录表rtd_post标志
				switch (Odb.DbType)
				{
					case TagDBType.ORACLE8:
					    strSql=@" update mesmt20d1 a set rtd_post='Y' where exists "+
					          @"  (  select 1 from   mesmt20h b "+ 
					          @"  where  a.mt_list=b.mt_list(+) " + 
					          @"  and a.mt_ym='"+mt_ym+@"' "+ 
					          @"  and b.mt_whno='"+mt_whno+@"' "+ 
					          @"  and nvl(a.cnl_yn,'N')<>'Y' "+ 
					          @"  )";
						break;

					// SQL Server needs the update alias form to refer to a.
					case TagDBType.SQLSERVER:
					    strSql=@" update a set rtd_post='Y' from mesmt20d1 a where exists "+
					          @"  (  select 1 from   mesmt20h b "+ 
					          @"  where  a.mt_list=b.mt_list " + 
					          @"  and a.mt_ym='"+mt_ym+@"' "+ 
					          @"  and b.mt_whno='"+mt_whno+@"' "+ 
					          @"  and isnull(a.cnl_yn,'N')<>'Y' "+ 
					          @"  )";
						break;
					default:
					    strSql=@" update mesmt20d1 a set rtd_post='Y' where exists "+
					          @"  (  select 1 from   mesmt20h b "+ 
					          @"  where  a.mt_list=b.mt_list " + 
					          @"  and a.mt_ym='"+mt_ym+@"' "+ 
					          @"  and b.mt_whno='"+mt_whno+@"' "+ 
					          @"  and nvl(a.cnl_yn,'N')<>'Y' "+ 
					          @"  )";
						break;
				}
				// strPostStatement lands after the closing parenthesis, so the area and customer
				// conditions filter the outer update rows, not the exists subquery.
				Odb.ExecuteNonQuery(strSql+strPostStatement);

				Odb.Commit();

				// Set only after a successful commit, so a failed run returns SendParam without
				// this call having set mt_list.
				Odb.SendParam["mt_list"]=list;

			}
			catch (Exception ex)
			{
				// Undoes the header, detail and posting changes together.
				Odb.Rollback();
				OnAppBaseError(ex,"");
			}
			finally
			{
				// Runs whether or not the transaction succeeded.
				Odb.Close();
			}
			return Odb.SendParam;
		}
		#endregion 
		
	}
}
