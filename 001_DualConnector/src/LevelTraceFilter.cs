#region Using directives
using System.Diagnostics;
#endregion



namespace DualConnector
{
	/// <summary>
	/// Класс обертка для работы с фильтрацией TraceFilter
	/// </summary>
	internal class LevelTraceFilter: TraceFilter
	{
		#region Fields

		private readonly int flags;

		#endregion

		#region Constructors

		public LevelTraceFilter(int flags)
		{
			this.flags = flags;
		}

		#endregion

		#region Methods overrides

		/// <summary>
		/// Проверяет возможность полного трэйсинга
		/// </summary>
		/// <returns>Признак возможности полного трэйсинга</returns>
		public override bool ShouldTrace(TraceEventCache cache,
										 string source,
										 TraceEventType eventType,
										 int id,
										 string formatOrMessage,
										 object[] args,
										 object data1,
										 object[] data)

		{
			// TraceEventType values are bit flags, so flags is a mask of allowed levels. For
			// example, flags 3 passes only Critical (1) and Error (2), and flags 0 blocks every
			// event.
			return ((int)eventType & flags) != 0;
		}

		#endregion
	}
}
