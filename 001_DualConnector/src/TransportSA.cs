#region Using directives
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

#endregion

namespace DualConnector
{
	/// <summary>
	/// Класс транспорта SA
	/// </summary>
	internal class TransportSA
	{
		#region Fields
		
		private INetwork		connect;
		/// <summary>
		/// Both waits are in milliseconds. The constructor sets the defaults: 5000 for an
		/// acknowledgement and 45000 for a packet.
		/// </summary>
		private int				waitACK;
		private int				waitPacket;
		private readonly Timer	oTimer;
		private Thread			procReceive;
		private DecoderSA		threadDecoder;
		private Error			threadError;
		private static readonly KeyValuePair<Error, string>[] errDescriptionsEN =
		{
			new KeyValuePair<Error, string>(Error.OK_PARTIAL		, "Receive part of packet"),
			new KeyValuePair<Error, string>(Error.IO_PENDING		, "Not a complete package"),
			new KeyValuePair<Error, string>(Error.DATA_LEN_ERROR	, "Does not match the declared and actual data length"),
			new KeyValuePair<Error, string>(Error.CRC_ERROR			, "Control sum error"),
			new KeyValuePair<Error, string>(Error.NO_CONNECT		, "Error set a connection"),
			new KeyValuePair<Error, string>(Error.ERR_WRITE			, "Write to port error"),
			new KeyValuePair<Error, string>(Error.NO_ACK_WAIT		, "Did not wait for the ACK"),
			new KeyValuePair<Error, string>(Error.NO_ACK			, "Received no ACK"),
			new KeyValuePair<Error, string>(Error.ERR_READ			, "Read from port error"),
			new KeyValuePair<Error, string>(Error.ERR_TIMEOUT		, "Timeout expired"),
			new KeyValuePair<Error, string>(Error.ERR_PROCESS_READ	, "In read process"),
			new KeyValuePair<Error, string>(Error.ERR_EOT			, "Received EOT"),
		};

		/// <summary>
		/// Volatile because ReceiveCheck sets it on the caller's thread while the receive loop
		/// reads it on the background thread.
		/// </summary>
		public volatile bool needStopReceive;
		#endregion

		#region Enums

		/// <summary>
		/// Перечисление ошибок транспортного протокола
		/// </summary>
		public enum Error
		{
			OK,					// Транспортный пакет успешно собран и проверен на CRC
			OK_PARTIAL,			// Принят часть пакета
			WAIT,				// Не истек таймаут
			IO_PENDING,			// Не полный транспортный пакет
			DATA_LEN_ERROR,		// Не совпадает объявленная и действительная длина данных
			CRC_ERROR,			// Ошибка контрольной суммы
			NO_CONNECT,			// Ошибка установки соединения
			ERR_WRITE,			// Ошибка записи в порт
			NO_ACK_WAIT,		// Не дождались ACK
			NO_ACK,				// НЕ принят ACK
			ERR_READ,			// Ошибка чтения из порта
			ERR_TIMEOUT,		// Истек таймаут
			ERR_EOT,			// Получен команда EOT
			ERR_PROCESS_READ,	// В процессе чтения
			ERR_NAK,			// В ответ получен сигнал NAK
		}
		/// <summary>
		/// Перечисление специальных символов протокола
		/// </summary>
		public enum SASignals: byte
		{
			SOH = 1,	
			STX = 2,	
			ETX = 3,	
			EOT	= 4,	
			ENQ = 5,	
			ACK = 6,	
			NAK	= 21,	
			DLE	= 16,	
		}
		#endregion

		#region Constructors

		public TransportSA()
		{
			connect			= null;
			waitACK			= 5000;
			waitPacket		= 45000;
			
			oTimer			= new Timer();
			oTimer.Elapsed	+= OnTimedEvent;
			
			procReceive		= null;
			threadDecoder	= null;
			threadError		= Error.ERR_PROCESS_READ;

			needStopReceive = false;
		}

		public TransportSA(INetwork conn) : this()
		{
			connect = conn;
		}
		
		#endregion

		#region Methods

		public void SetParameters(int tAck)
		{
			waitACK = tAck;
		}

		public void SetParameters(int tAck, int tPacket)
		{
			waitACK = tAck;
			waitPacket = tPacket;
		}

		/// <summary>
		/// Отправляет в устройство сформированный транспортный пакет. Ждет ETX или NAK. В случае NAK повторяет передачу
		/// </summary>
		/// <param name="packet">Транспортный пакет для передачи на устройство</param>
		public Error WritePacket(byte[] packet)
		{
			Error err = Error.NO_CONNECT;
			
			if (connect != null)
			{
				// Очищаем входной буфер
				byte rd;
				Error er;
				// With a zero timeout, ReadByte makes a single non-blocking attempt. The loop
				// stops once nothing is waiting, so stale bytes are not later read as ACK or NAK.
				while ((er = ReadByte(0, out rd)) == Error.OK)
				{
					Trace.TraceInformation("Прочитан из буфера байт 0x{0:X2}", rd);
				}

				err = Error.ERR_WRITE;
				// At most three sends. Only a NAK causes a resend. A failed write ends with
				// ERR_WRITE, and three NAKs in a row return ERR_NAK.
				for (int i = 3; i > 0; i--)
				{
					if (connect.Write(packet) == 0)
					{
						err = waitACKprocess(waitACK);
						if (err != Error.ERR_NAK)
						{
							break;
						}
					}
					else
					{
						break;
					}
				}
			}

			return err;
		}

		/// <summary>
		/// Ожидает получения символа подтверждения ACK
		/// </summary>
		/// <param name="timeout">Время ожидания в мс</param>
		/// <returns>Полученный код или ошибка</returns>
		private Error waitACKprocess(int timeout)
		{
			Error	err;
			byte	rd;

			// ENQ bytes are skipped and each one restarts the full timeout. Any byte other than
			// ACK, NAK or ENQ gives NO_ACK.
			do
			{
				err = ReadByte(timeout, out rd);
				if (err == Error.ERR_TIMEOUT)
				{
					return Error.NO_ACK_WAIT;
				}

				if (err != Error.OK)
				{
					break;
				}

				if (rd == (byte)SASignals.NAK)
				{
					return Error.ERR_NAK;
				}

				if (rd == (byte)SASignals.ACK)
				{
					return Error.OK;
				}
			}
			while (rd == (byte)SASignals.ENQ);

			return Error.NO_ACK;
		}

		/// <summary>
		/// Отправляет в порт один байт
		/// </summary>
		/// <param name="bSend">Отправляемый байт</param>
		/// <returns>Код ошибки</returns>
		private Error SendByte(byte bSend)
		{
			Error err = Error.NO_CONNECT;

			if (connect != null)
			{
				err = Error.ERR_WRITE;
				byte[] toSend = {bSend};
				if (connect.Write(toSend) == 0)
				{
					err = Error.OK;
				}
			}

			return err;
		}

		/// <summary>
		/// Чтение одного байта с порта
		/// </summary>
		/// <param name="timeoutms">Таймаут чтения в мс</param>
		/// <param name="bReaded">Возвращаемый прочитанный байт</param>
		/// <returns>Код ошибки</returns>
		public Error ReadByte(int timeoutms, out byte bReaded)
		{
			Error err = Error.NO_CONNECT;

			bReaded = 0;
			if (connect != null)
			{
				err = Error.ERR_READ;
				var tmr = new Timer();

				// если не задан таймаут - читаем без ожидания
				if (timeoutms > 0)
				{
					tmr.Elapsed	+= OnTimedEvent;
					tmr.Interval = timeoutms;
					tmr.Start();
				}

				do
				{
					byte[] rd;
					// Asks for at most one byte, so any further bytes stay in the socket for the
					// next call.
					if (connect.Read(1, out rd) != 0)
					{
						break;
					}

					if (rd != null)
					{
						bReaded = rd[0];
						err = Error.OK;
						break;
					}
					err = Error.ERR_TIMEOUT;
					Thread.Sleep(20);
				}
				while (tmr.Enabled);
			}
			return err;
		}

		private void ReceiveProcess()
		{
			// The result is kept for ReceiveCheck, which reads it only after the thread has
			// finished.
			threadError = ReceivePacket(threadDecoder);
		}

		public int ReceivePacketStart(DecoderSA decoder)
		{
			// Only one receive thread at a time. A finished thread still blocks a new start until
			// ReceiveCheck clears procReceive.
			if (procReceive == null)
			{
				procReceive = new Thread(ReceiveProcess);
				threadDecoder = decoder;
				procReceive.Start();
				return 0;
			}
			return 1;
		}

		/// <summary>
		/// Returns ERR_PROCESS_READ while the thread runs or after an abort. Once the thread ends,
		/// it returns the thread's result once and clears the slot. Returns OK if no receive was
		/// started.
		/// </summary>
		public Error ReceiveCheck(bool needAbort)
		{
			if (procReceive != null)
			{
				if (procReceive.IsAlive)
				{
					if (needAbort)
					{
						needStopReceive = true;
						// The short pause lets the loop see needStopReceive and exit on its own
						// before Abort is used.
						Thread.Sleep(10);
						procReceive.Abort();
						procReceive = null;
					}
					return Error.ERR_PROCESS_READ;
				}

				procReceive = null;
				return threadError;
			}
			return Error.OK;
		}

		/// <summary>
		/// Принимает и декодирует пакет данных
		/// </summary>
		/// <param name="decoder">Интерфейс измерительного устройства</param>
		/// <returns>Код ошибки</returns>
		public Error ReceivePacket(DecoderSA decoder)
		{
			byte[] request = null;
			Error err2 = Error.NO_CONNECT;
			if (connect != null)
			{
				needStopReceive = false;

				err2 = Error.ERR_READ;
				if (decoder != null)
				{
					// Up to three packets answered with NAK are tolerated before the loop gives
					// up.
					int counterIn = 3;
					// Если в течении 45 секунд не пришли данные, заканчиваем прием
					oTimer.Interval = waitPacket;
					oTimer.Start();
					while (oTimer.Enabled && counterIn > 0 && !needStopReceive)
					{
						byte[] inputBuffer = null;
						// A maxBytes of 0 takes every byte currently available.
						int retRead = connect.Read(0, out inputBuffer);
						if (retRead != 0)
						{
							break;
						}

						if (inputBuffer == null)
						{
							Thread.Sleep(20);
							continue;
						}

						// Как только появились данные -> заново запускаем таймаут
						var offset = 0;
						if (request != null)
						{
							offset = request.Length;
						}
						// Chunks are appended because one packet can arrive over several reads.
						Array.Resize(ref request, offset + inputBuffer.Length);
						inputBuffer.CopyTo(request, offset);

						DecoderSA.DecodeErrors err = decoder.ParsePacket(request);
						if (err == DecoderSA.DecodeErrors.OK)
						{
							oTimer.Stop();
							SendByte((byte)SASignals.ACK);
							// The packet is acknowledged before the result is chosen. A keep-alive
							// operation id yields WAIT instead of OK.
							err2 = decoder.GetFieldInt(DecoderSA.ESAField.SAF_OPER_ID) == DecoderSA.OPER_KEEP_ALIVE ? Error.WAIT : Error.OK;
							break;
						}
						else if (err == DecoderSA.DecodeErrors.OK_PARTIAL)
						{
							oTimer.Stop();
							SendByte((byte)SASignals.ACK);
							// A partial packet is acknowledged and the buffer is cleared, so the
							// next part is parsed on its own.
							request = null;
							oTimer.Start();
						}
						else if (	err == DecoderSA.DecodeErrors.IO_PENDING ||
									err == DecoderSA.DecodeErrors.DATA_LEN_ERROR ||
									err == DecoderSA.DecodeErrors.DATA_ERROR)
						{
							// The buffer is kept so the following bytes complete it. The deadline
							// becomes waitACK, and this shorter interval stays for later restarts
							// in this loop.
							Thread.Sleep(10);
							oTimer.Stop();
							oTimer.Interval = waitACK;
							oTimer.Start();
							continue;
						}
						else if (err == DecoderSA.DecodeErrors.ERR_EOT)
						{
							err2 = Error.ERR_EOT;
							break;
						}
						else
						{
							counterIn--;
							SendByte((byte)SASignals.NAK);
							request = null;
							oTimer.Stop();
							oTimer.Start();
						}
					}

					// A stopped timer here means either expiry or a successful packet. The OK and
					// WAIT results are therefore excluded before reporting a timeout.
					if (!oTimer.Enabled && err2 != Error.OK && err2 != Error.WAIT)
					{
						err2 = Error.ERR_TIMEOUT;
					}

					// A stop request overrides any other result.
					if (needStopReceive)
					{
						err2 = Error.ERR_PROCESS_READ;
					}

				}
			}
			return err2;
		}


		/// <summary>
		/// Закрывает соединение с портом для работы локально
		/// </summary>
		public void CloseConnection()
		{
			if (connect != null)
			{
				// An EOT byte is written before the socket closes, and the write result is not
				// checked.
				var param = new byte[1];
				param[0] = (byte)SASignals.EOT;
				connect.Write(param);
				connect.Close();
			}
		}


		/// <summary>
		/// Наполняет переданный буфер данных транспортным пакетом.
		/// </summary>
		/// <param name="body">Бинарный пакет данных</param>
		/// <param name="packet">Транспортный пакет данных</param>
		/// <returns>Код ошибки</returns>
		public static Error GetTransportPacket(byte[] body, out byte[] packet)
		{
			return GetTransportPacket(body, out packet, true);
		}

		/// <summary>
		/// Наполняет переданный буфер данных транспортным пакетом 
		/// </summary>
		/// <param name="body">Бинарный пакет данных</param>
		/// <param name="packet">Транспортный пакет данных</param>
		/// <param name="fullPacket">Признак полного или частичного пакета</param>
		/// <returns>Код ошибки</returns>
		public static Error GetTransportPacket(byte[] body, out byte[] packet, bool fullPacket)
		{
			if (body != null)
			{
				// Layout is [STX|SOH][len lo][len hi][body][crc lo][crc hi]. For example, a 3-byte
				// body gives an 8-byte packet with length bytes 03 00. Lengths above 65535 keep
				// only their low 16 bits.
				packet = new byte[3 + body.Length + 2];
				packet[0] = fullPacket ? (byte) SASignals.STX : (byte) SASignals.SOH;
				packet[1] = (byte) body.Length;				// Младший байт длины данных
				packet[2] = (byte) (body.Length >> 8);		// Старший байт длины данных
				body.CopyTo(packet, 3);						// Данные (body)
			}
			else
			{
				// A null body gives a 5-byte frame with length 0.
				packet = new byte[5];
				packet[0]= fullPacket ? (byte)SASignals.STX : (byte)SASignals.SOH;
				packet[1] = 0;
				packet[2] = 0;
			}
			// Контрольная сумма
			var crc16 = Crc16SA(packet, 0, packet.Length-2);    
			packet[packet.Length-2] = (byte)crc16;				// Младший байт КС
			packet[packet.Length-1] = (byte)(crc16 >> 8);		// Старший байт КС

			return Error.OK;
		}

		/// <summary>
		/// распаковывает транспортный пакет, проверят подлинность и возвращает вложенный пакет
		/// </summary>
		/// <param name="request">Транспортный пакет</param>
		/// <param name="body">Вложенный пакет</param>
		/// <returns>Код ошибки</returns>
		public static Error GetPacketBody(byte[] request, out byte[] body)
		{
			bool				fullPacket = true;
			// body is never null, even on the error returns.
			body = new byte[1];

			// Обязательные байты в пакете
			if (request.Length < 5)
			{
				return Error.IO_PENDING;	// Не полный транспортный пакет
			}

			// Первый байт -> SOH или STX
			int pos = 0;
			// Bytes before the first STX or SOH are skipped. All later offsets count from that
			// marker.
			while (pos < request.Length - 2 && (SASignals)request[pos] != SASignals.STX)
			{
				if ((SASignals)request[pos] == SASignals.SOH)
				{
					fullPacket = false;
					break;
				}
				pos++;
			}

			if (pos >= request.Length - 2)
			{
				return Error.IO_PENDING;	// Не полный транспортный пакет
			}

			var beginSaPacket = pos;					// Для COS сохраняем начало блока SA
			pos++;

			// 2 следующих байта -> длина data (HB & LB)
			var len = (ushort)(request[pos] + (request[pos+1] << 8));
			// pos points at the low length byte. Example: 02 03 00 a b c k1 k2 has pos 1 and 8 - 1
			// - 4 = 3, which matches len.
			if (len != request.Length - pos - 2 - 2)    // - SA_Header (3 байта) - SA_Tail (CRC = 2 байт)
			{
				return Error.DATA_LEN_ERROR;	// Не совпадает объявленная и действительная длина данных
			}
			pos += 2;

			// 2 последних байта транспортного пакета -> контрольная сумма
			var crc16 = (ushort)((request[request.Length - 1] << 8) + request[request.Length - 2]);
			if (crc16 != Crc16SA(request, beginSaPacket, request.Length - 2 - beginSaPacket))
			{
				return Error.CRC_ERROR;			// Ошибка контрольной суммы
			}
			body = new byte[request.Length - pos - 2];
			Array.Copy(request, pos, body, 0, body.Length);

			// На этом заканчивается структура пакета SA (дополнительная информация в поле данных)
			if (!fullPacket)
			{
				// A SOH packet still returns its body, with OK_PARTIAL instead of OK.
				return Error.OK_PARTIAL;
			}

			return Error.OK;
		}

		/// <summary>
		/// Рассчитать контрольную сумму алгоритмом Cyclic Redundancy Check (CRC-16)
		/// </summary>
		/// <param name="pBuf">Входной буфер</param>
		/// <param name="indexBegin">Начальный индекс во входном буфере</param>
		/// <param name="lSize">Длина входного буфера</param>
		/// <returns>Вычисленное значение</returns>
		public static ushort Crc16SA(byte[] pBuf, int indexBegin, int lSize)
		{
			// Returns 0 for empty or out-of-range input, which cannot be told apart from a real
			// checksum of 0.
			if (lSize < 1 || pBuf == null || indexBegin + lSize > pBuf.Length)
			{
				return 0;
			}

			uint c = 0;
			for(; lSize > 0; lSize--)
			{
				uint d = pBuf[indexBegin++];
				for(var i = 0; i < 8; i++) 	
				{
					// b1 is the feedback bit: the data bit XOR register bit 15. It enters bit 0,
					// and is XORed with the old bit 1 into bit 2 and with the old bit 14 into bit
					// 15, which is polynomial 0x8005 with initial value 0.
					uint b1 = (((d & 0x80) != 0 && (c & 0x8000) != 0) || ((d & 0x80) == 0 && (c & 0x8000) == 0)) ? 0u : 1u;
					uint b2 = ((b1 != 0 && (c & 0x04000) != 0) || (b1 == 0 && (c & 0x4000) == 0)) ? 0u : 1u;
					uint b15 = ((b1 != 0 && (c & 0x0002) != 0) || (b1 == 0 && (c & 0x02) == 0)) ? 0u : 1u;

					// Bits above 16 pile up in c but never feed back, and the casts at the end
					// drop them.
					c <<= 1;
					d <<= 1;
					c = (c | (b1 > 0 ? 1u : 0u));
					c = b15 != 0 ? c |= 0x0004u : c &= 0xFFFB;
					c = b2 != 0 ? c |= 0x8000u : c &= 0x7FFF;	
				}
			}
			// The bytes are swapped. For example, register 0x1234 returns 0x3412, so
			// GetTransportPacket puts 0x12 on the wire first.
			return (ushort)(((ushort)c << 8) + ((ushort)c >> 8));
		}

		/// <summary>
		/// Получить описание ошибки устройства
		/// </summary>
		/// <param name="err">Код ошибки</param>
		/// <returns>Строка описания</returns>
		public static string GetErrorDescription(Error err)
		{
			foreach (KeyValuePair<Error, string> pair in errDescriptionsEN)
			{
				if (pair.Key == err)
				{
					return pair.Value;
				}
			}
			// OK, WAIT and ERR_NAK have no entry and return null.
			return null;
		}

		/// <summary> 
		/// Обработчик таймера
		/// </summary>
		private static void OnTimedEvent(object source, ElapsedEventArgs e)
		{
			// Shared by oTimer and the per-call timers. Disabling the sender makes each timer fire
			// once and ends the loops that poll Enabled.
			var timer = source as Timer;
			if (timer != null)
			{
				timer.Enabled = false;
			}
		}
		#endregion
	}
}
