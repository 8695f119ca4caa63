namespace Obdalin.Applib.APMT0C
{
	using System.Resources;
	using Obdalin.Framework;
	using Obdalin.DBAccess;

	/// <summary>
	///	Table Access class for mesmt20h table, 
	///  </summary>
	internal class mesmt20h : TableBase
	{
		#region Constructor
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="odb">odb for transaction</param>
		public  mesmt20h(DbAccess odb):base(odb) 
		{
			this.TableName="mesmt20h";
			// mt_list is the column that mesmt20d1 rows join to in Appmt20's queries.
			this.TableKeys="mt_list";
		}
		#endregion 
		
	}
}
