#region Using directives
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

#endregion



namespace DualConnector
{
	/// <summary>
	/// Класс обертка для работы с файлами именованных потоков
	/// </summary>
	internal class FileTracer: TraceListener
	{
		#region Fields

		private readonly string		filePrefix;
		private readonly string		fileExtension;
		private readonly bool		_isDaily;
		private DateTime			writesEnabledAt;
		/// <summary>
		/// Static, so every FileTracer instance shares one writer, and Close on any instance closes
		/// it for all of them. Prefix and day tracking are per instance.
		/// </summary>
		private static			StreamWriter fstream;
		/// <summary>
		/// Guards fstream: the timer flushes it on a pool thread while other threads write to or
		/// close it.
		/// </summary>
		private static readonly	object fstreamLock = new object();
		private readonly		Encoding targetEncoding;
		private bool			isData;
		private int				LastWriteDay;
		private readonly		Timer oTimer;	//таймер для запланированной обработки

		#endregion

		#region Constructors

		public FileTracer(string _filePrefix, string _fileExtension)
		{
			filePrefix = _filePrefix;
			fileExtension = _fileExtension;

			// File text is written in code page 1251.
			targetEncoding = Encoding.GetEncoding(1251);
			oTimer				= new System.Timers.Timer();
			oTimer.Elapsed		+= OnTimedEvent;
			// Every 2 seconds the buffer is flushed if anything was written since the last tick.
			oTimer.Interval		= 2000;
			oTimer.Enabled		= true;
		}

		public FileTracer(string filePrefix, string fileExtension, bool isDaily): this(filePrefix, fileExtension)
		{
			_isDaily = isDaily;
		}

		#endregion



		#region Methods overrides

		/// <summary>
		/// Закрывает файл
		/// </summary>
		public override void Close()
		{
			lock (fstreamLock)
			{
				if (fstream != null)
				{
					fstream.WriteLine(GetDataTime() + "Log closed...\tID{0}", Thread.CurrentThread.ManagedThreadId);
					fstream.Flush();
					fstream.Close();
					fstream = null;
				}
			}
		}

		/// <summary>
		/// Освобождает занимаемые ресурсы
		/// </summary>
		public new void Dispose()
		{
			Close();
			base.Dispose();
		} 
		/// <summary>
		/// Перегруженный метод освобождения занимаемых ресурсов
		/// </summary>
		/// <param name="disposing">Признак освобождения объекта</param>
		protected override void Dispose(bool disposing)
		{
			Close();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Сохраняет буфер в файл
		/// </summary>
		public override void Flush()
		{
			lock (fstreamLock)
			{
				if (fstream != null)
				{
					fstream.Flush();
				}
			}
			base.Flush();
		}

		/// <summary>
		/// Записывает в файл
		/// </summary>
		/// <param name="s">Строка</param>
		public override void Write(string s)
		{
			lock (fstreamLock)
			{
				var lstream = GetStreamWriter();
				if (lstream != null)
				{
					lstream.Write(s);
					isData = true;
				}
			}
		}

		public override void WriteLine(string s)
		{
			lock (fstreamLock)
			{
				var lstream = GetStreamWriter();
				if (lstream != null)
				{
					lstream.WriteLine(GetDataTime() + s + "\tID" + Thread.CurrentThread.ManagedThreadId);
					isData = true;
				}
			}
		}

		/// <summary>
		/// Выполняет запись события трассировки
		/// </summary>
		public override void TraceEvent(TraceEventCache eventCache,
										string source,
										TraceEventType eventType,
										int id,
										string message)

		{
			// With no Filter every event is written. The formatted overload comes through here
			// with args already applied.
			if (Filter == null || Filter.ShouldTrace(eventCache, source, eventType, id, message, null, null, null))
			{
				lock (fstreamLock)
				{
					var lstream = GetStreamWriter();
					if (lstream != null)
					{
						string dt = GetDataTime(eventCache.DateTime.ToLocalTime());
						lstream.WriteLine(dt + message + "\tID" + eventCache.ThreadId);
						isData = true;
					}
				}
			}
		}

		/// <summary>
		/// Выполняет запись события трассировки с канальными параметрами
		/// </summary>
		public override void TraceEvent(TraceEventCache eventCache,
										string source,
										TraceEventType eventType,
										int id,
										string format,
										params object[] args)

		{
			TraceEvent(eventCache, source, eventType, id, string.Format(format, args));
		}
		#endregion

		#region Methods

		/// <summary>
		/// Получить строку даты и времени
		/// </summary>
		/// <param name="dt">Дата для преобразования</param>
		/// <returns>Строка даты и времени</returns>
		private static string GetDataTime(DateTime? dt = null)
		{
			return string.Format("{0:dd.MM.yy HH:mm:ss.fff} ", dt ?? DateTime.Now);
		}

		/// <summary>
		/// Обертка для таймера дополнительных действий
		/// </summary>
		private void OnTimedEvent(object source, ElapsedEventArgs e)
		{
			lock (fstreamLock)
			{
				if (fstream != null)
				{
					if (isData)
					{
						fstream.Flush();
					}

					isData = false;
				}
			}
		}

		/// <summary>
		/// Получить ссылку на поток записи в файл
		/// </summary>
		/// <returns>Ссылка на поток записи</returns>
		private StreamWriter GetStreamWriter()
		{

			DateTime now = DateTime.Now;
			// After a failed open, writes are dropped for 5 seconds instead of reopening on every
			// call.
			if (writesEnabledAt > now)
			{
				return null;
			}

			// LastWriteDay 0 means nothing has been written yet. A change of day of month closes
			// the file, so the next open uses the new date.
			if (LastWriteDay == 0)
			{
				LastWriteDay = now.Day;
			}
			else if (_isDaily && LastWriteDay != now.Day)
			{
				Close();
				LastWriteDay = now.Day;
			}

			if (fstream == null)
			{
				string fileName = _isDaily ?
									filePrefix + string.Format("{0:yyyyMMdd}", now) + fileExtension :
									filePrefix + fileExtension;

				// Environment variables are expanded after the date has been inserted into the
				// name.
				fileName = Environment.ExpandEnvironmentVariables(fileName);
				string dirName = Path.GetDirectoryName(fileName);
				// A failure to create the directory is ignored. The open below then fails and
				// starts the 5-second pause.
				if (!string.IsNullOrEmpty(dirName) && !Directory.Exists(dirName))
				{
					try
					{
						Directory.CreateDirectory(dirName);
					}
					catch
					{ //ignored
					}
				}

				try
				{
					// Opened in append mode with a 256 KB buffer, so lines can stay in memory
					// until the timer flush or Close.
					fstream = new StreamWriter(fileName, true, targetEncoding, 1024 * 256);
				}
				catch (Exception ex)
				{
					// writesEnabledAt is set before TraceError, so a call that comes back into this
					// listener returns null rather than retrying the open.
					writesEnabledAt = DateTime.Now + TimeSpan.FromSeconds(5);
					Trace.TraceError(ex.Message);
					fstream = null;
				}
			}
			return fstream;
		}

		#endregion
	}
}
