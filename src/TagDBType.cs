namespace Obdalin.DBAccess
{
	/// <summary>
	/// Kind of database, chooses the connection and the SQL dialect
	/// </summary>
	public enum TagDBType
	{
		ORACLE8,
		SQLSERVER,
		ODBC
	}
}
