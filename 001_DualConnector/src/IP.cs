/*
 * Wraps a TcpClient behind the INetwork calls, with integer result codes. Init takes the endpoint
 * from DeviceParameters and creates a fresh unconnected client; Open connects it if it is not
 * already open. Read and Write call Open first and do I/O only when it returns OK. A read or write
 * exception, or a peer found closed, goes through ResetClient, which replaces the client and
 * clears isOpen so the next call dials again. The last code and an optional message stay in fields
 * until GetError reports them, and transferred buffers are logged as hex dumps through Trace.
 */
#region Using directives
using System;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
#endregion



namespace DualConnector
{
	/// <summary>
	/// Класс работы через сокеты TCP
	/// </summary>
	internal class IP : INetwork, IDisposable
	{
		#region Enums

		/// <summary>
		/// Коды ошибок процесса
		/// </summary>
		private enum ERR
		{
			/// <summary>
			/// Callers get these values as ints by position, so OK is 0 and reordering the members
			/// changes the codes they see.
			/// </summary>
			OK,                 //Операция выполнена успешно
			NO_INIT,            //Невыполнена инициализация
			ERR_INIT_PARAMS,    //Неверные параметры инициализации
			NO_OPEN,            //Невыполнено открытие порта
			ERR_OPEN,           //Ошибка открытия порта
			ERR_READ,           //Ошибка чтения порта
			ERR_WRITE,          //Ошибка записи порта
		}
		#endregion

		#region Fields

		private ERR					_error;
		private string				addErrDescription;	// Дополнительное описание ошибки
		/// <summary>
		/// Sixteen bytes per dump line: 16 hex pairs of 3 chars plus a space plus 16 text chars
		/// gives the 65-char capacity below.
		/// </summary>
		private const int			bInStr = 16;
		private const int			STRING_LEN = 65;
		private TcpClient 			client;
		private bool				isInit;		//API инициализировано
		private bool				isOpen;		//порт открыт

		private IPEndPoint 			termAddr;

		public string Name { get { return termAddr == null ? "" : termAddr.ToString();} }

		#endregion

		#region Constructors

		public IP()
		{
			_error		= ERR.NO_INIT;
			isInit		= false;
			isOpen		= false;
			client		= null;
		}

		/// <summary>
		/// Инициализация сетевого подключения
		/// </summary>
		/// <param name="param">Объект, содержащий параметры подключения</param>
		/// <returns>Код ошибки</returns>
		public int Init(object param)
		{
			// A null or wrong-typed param sets ERR_INIT_PARAMS and leaves isInit and any existing
			// client untouched.
			var prm = param as DeviceParameters;
			if (prm == null)
			{
				_error = ERR.ERR_INIT_PARAMS;
			}
			else
			{
				termAddr = prm.ipAddress;
				try
				{
					// A repeated Init closes the previous client before replacing it, and isOpen
					// is cleared because the new client is not connected.
					if (client != null)
						client.Close();
					isOpen = false;
					client = new TcpClient();
					isInit = true;
					_error = ERR.OK;
				}
				catch (Exception ex)
				{
					_error = ERR.ERR_INIT_PARAMS;
					addErrDescription = ex.Message;
				}
			}
			return (int)_error;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Открытие сетевого подключения
		/// </summary>
		/// <param name="param">Не используется, для соответствия общему интерфейсу</param>
		/// <returns>Код ошибки</returns>
		public int Open(object param)
		{
			//порт не инициализировался - открыть его нельзя
			if (!isInit)
			{
				_error = ERR.NO_INIT;
				return (int)_error;
			}

			// Already connected: report OK without touching the socket.
			if (isOpen)
			{
				_error = ERR.OK;
			}
			else
			{
				try
				{
					// Connect either completes or throws; on failure isOpen stays false, so the
					// next Read or Write tries again.
					client.Connect(termAddr);
					isOpen = true;
				}
				catch (Exception ex)
				{
					_error = ERR.ERR_OPEN;
					addErrDescription = ex.Message;
				}
			}
			return (int)_error;
		}

		/// <summary>
		/// Проверка доступности соединения
		/// </summary>
		/// <param name="connection">Объект, содержащий параметры подключения</param>
		/// <returns>true - соединение живое</returns>
		public static bool IsSocketLive(TcpClient connection)
		{
			var isLive = true;
			if (connection.Available == 0)
			{
				var addr = connection.Client.RemoteEndPoint as IPEndPoint;
				if (addr != null && addr.Address != null && !addr.Address.Equals(new IPAddress(0)) &&
					connection.Client.Poll(500, SelectMode.SelectRead) && connection.Available == 0)
				{
					isLive = false;
				}
			}
			return isLive;
		}

		/// <summary>
		/// Чтение из сетевого подключения
		/// </summary>
		/// <param name="maxBytes">Чтение ограничено maxbytes</param>
		/// <param name="readed">Прочитанные данные</param>
		/// <returns>Код ошибки</returns>
		public int Read(int maxBytes, out byte[] readed)
		{
			readed = null;
			if (Open(null) == (int)ERR.OK)
			{
				try
				{
					if (!IsSocketLive(client))
					{
						Trace.TraceInformation("Terminal disconnected.");
						_error = ERR.ERR_READ;
						ResetClient();
					}
					else if (client.Available > 0)
					{
						// maxBytes 0 reads everything buffered; otherwise it caps the read, e.g.
						// maxBytes 1 with 10 available reads 1. Since the bytes are already
						// buffered the stream read does not wait, and a short read counts as
						// ERR_READ.
						int bytes2Read = maxBytes == 0 ? client.Available : Math.Min(maxBytes, client.Available);
						if (bytes2Read > 0)
						{
							readed = new byte[bytes2Read];
							var NSIn = client.GetStream();
							var bytesRead = NSIn.Read(readed, 0, bytes2Read);
							_error = bytesRead == bytes2Read ? ERR.OK : ERR.ERR_READ;
						}
					}
					else
					{
						// Nothing buffered is still OK, with readed left null; callers take null
						// as "no data yet".
						_error = ERR.OK;
					}
				}
				catch (Exception ex)
				{
					_error = ERR.ERR_READ;
					addErrDescription = ex.Message;
					ResetClient();
				}
			}

			if (_error == ERR.OK && readed != null)
			{
				Trace.TraceWarning("{0}: Receive {1} bytes:", Name, readed.Length);

				TraceBuffer(readed);
			}

			return (int)_error;
		}

		/// <summary>
		/// Запись в сетевое подключение
		/// </summary>
		/// <param name="wrData">Данные для записи</param>
		/// <returns>Код ошибки</returns>
		public int Write(byte[] wrData)
		{
			if (Open(null) == (int)ERR.OK)
			{
				try
				{
					var NSOut = client.GetStream();
					NSOut.Write(wrData,0,wrData.Length);
					_error = ERR.OK;
				}
				catch (Exception ex)
				{
					_error = ERR.ERR_WRITE;
					addErrDescription = ex.Message;
					ResetClient();
				}
			}

			if (_error == ERR.OK && wrData != null)
			{
				Trace.TraceWarning("{0}: Writen {1} bytes:", Name, wrData.Length);

				TraceBuffer(wrData);
			}
			return (int)_error;
		}

		/// <summary>
		/// Закрытие сетевого подключения
		/// </summary>
		/// <returns>Код ошибки</returns>
		public int Close()
		{
			if (client != null)
			{
				if (client.Connected)
				{
					// Flush and shutdown happen only while connected; the client is reset either
					// way and the result is always 0.
					client.GetStream().Flush();         // Очищаем буфер
					client.Client.Shutdown(SocketShutdown.Both);		// Выполняем инструкцию шатдаун
				}
				ResetClient();					    // Закрываем сокет
			}

			return 0;
		}

		/// <summary>
		/// Assumes client is non-null, which holds after a successful Init.
		/// </summary>
		private void ResetClient()
		{
			client.Close();
			client = new TcpClient();
			isOpen = false;
		}

		/// <summary>
		/// Возвращает код и описание последней ошибки
		/// </summary>
		/// <param name="description">Описание ошибки</param>
		/// <returns>Код ошибки</returns>
		public int GetError(out string description)
		{
			// The extra message is cleared once reported, so a second call returns only the code
			// name.
			description = _error.ToString();
			if (!string.IsNullOrEmpty(addErrDescription))
			{
				description += ". ";
				description += addErrDescription;
				addErrDescription = null;
			}
			return (int)_error;
		}

		/// <summary>
		/// Closes the underlying socket only; the TcpClient itself is not reset.
		/// </summary>
		public void Dispose()
		{
			if (client != null)
			{
				client.Client.Close();
			}
		}

		private static void TraceBuffer(byte[] buf)
		{
			if (buf != null)
			{
				TraceBuffer(buf, 0, buf.Length);
			}
		}

		private static void TraceBuffer(byte[] buf, int offset, int lenght)
		{
			if (buf != null)
			{
				var str = new StringBuilder(STRING_LEN);
				var ascii = new StringBuilder(bInStr);
				var count = 0;

				// Buffers under 5 bytes are dumped in full. Longer ones are summarized as the
				// first two and last two bytes around a count; a 10-byte buffer shows 6 in the
				// middle.
				if (buf.Length < 5)
				{
					for (var i = offset; i < offset + lenght && i < buf.Length; i++)
					{
						var bt = buf[i];
						str.Append(string.Format("{0:X2} ", bt));
						ascii.Append(MakeChar(bt));

						// Emits a line after the 16th byte of a row and then starts a new row.
						if (count++ == 15)
						{
							str.Append(' ');
							str.Append(ascii);
							Trace.TraceInformation(str.ToString());
							str.Remove(0, str.Length);
							ascii.Remove(0, ascii.Length);
							count = 0;
						}
					}

					if (str.Length != 0)
					{
						// Pads the hex part to 49 columns so the text column lines up; 3 bytes
						// give 9 chars, so 40 spaces are inserted.
						str.Insert(str.Length, " ", 49 - str.Length);
						str.Append(ascii);
						Trace.TraceInformation(str.ToString());
					}
				}
				else
				{
					str.AppendFormat("{0:X2} {1:X2} + *** {2} byte(s) *** + {3:X2} {4:X2}", buf[0], buf[1], buf.Length - 4, buf[buf.Length - 2], buf[buf.Length - 1]);
					Trace.TraceInformation(str.ToString());
				}
			}
		}
		private static char MakeChar(byte bt)
		{
			char ch = '.';
			switch (bt)
			{
				// These control bytes print as '.'; any other byte is decoded through code page
				// 1251, and '.' is kept if that fails.
				case 0x00:
				case 0x07:
				case 0x09:
				case 0x0A:
				case 0x0C:
				case 0x0D:
				case 0x0E:
					break;
				default:
					char[] chars;
					try
					{
						chars = Encoding.GetEncoding(1251).GetChars(new[] { bt });
						if (chars.Length > 0)
						{
							ch = chars[0];
						}
					}
					catch
					{
						// ignored
					}
					break;
			}
			return ch;
		}

		#endregion
	}
}
