using System;

namespace Obdalin.Framework
{
	/// <summary>
	/// Named field values of one record inside an ExchData
	/// </summary>
	[Serializable]
	public class ExchTable : ExchData
	{
	}
}
