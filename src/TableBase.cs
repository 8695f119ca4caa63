namespace Obdalin.DBAccess
{
	/// <summary>
	/// Base of the table access classes
	/// </summary>
	public class TableBase
	{
		protected DbAccess Odb;
		public string TableName;
		public string TableKeys;

		public TableBase(DbAccess odb)
		{
			Odb=odb;
		}
	}
}
