using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace DualConnector
{
    /// <summary>
    /// Codec of the SA packet body. The body is a run of fields, each [id: 1 byte][length: 2 bytes,
    /// low byte first][data]. Text fields are code page 1251, integer fields decimal digits, binary
    /// fields raw bytes (their text form through GetField/SetField is hex, see ByteArray2String).
    /// </summary>
    internal class DecoderSA
    {
        /// <summary>
        /// Field ids; the value is the id byte in the body.
        /// </summary>
        public enum ESAField
        {
            SAF_TRX_AMOUNT = 0,
            SAF_TRX_ADD_AMOUNT,
            SAF_TRX_CURRENCY_CODE,
            SAF_TRX_DATE_TIME_HOST,
            SAF_CARD_ENTRY_MODE,
            SAF_PIN_ENTRY_MODE,
            SAF_PAN,
            SAF_EXP_DATE,
            SAF_TRACK2_DATA,
            SAF_AUTH_CODE,
            SAF_RRN,
            SAF_RESPONSE_CODE,
            SAF_PIN_DATA,
            SAF_WORK_KEY_PIN,
            SAF_WORK_KEY_MAC,
            SAF_ADD_RESPONSE_DATA,
            SAF_TRX_ORG_DATE_TIME,
            SAF_TRX_ID,
            SAF_OPER_ID,
            SAF_STAN,
            SAF_TERMINAL_ID,
            SAF_MERCHANT_ID,
            SAF_SETTL_DEB_AMN,
            SAF_SETTL_DEB_CNT,
            SAF_SETTL_CRED_AMN,
            SAF_SETTL_CRED_CNT,
            SAF_ORG_OPER_ID,
            SAF_MAC,
            SAF_TRX_STATUS,
            SAF_TRACK2_DATA_MERCH,
            SAF_PIN_DATA_MERCH,
            SAF_PAN_MERCH,
            SAF_EXP_DATE_MERCH,
            SAF_TRACK2_MODE,
            SAF_SETT_DEB_VOID_AMN,
            SAF_SETT_DEB_VOID_CNT,
            SAF_SETT_CRED_VOID_AMN,
            SAF_SETT_CRED_VOID_CNT,
            SAF_PROCESSING_FLAG,
            SAF_STAN_HOST,
            SAF_RECIPIENT_ADDRESS,
            SAF_CARD_TIMEOUT,
            SAF_CMD_MODE1,
            SAF_CMD_MODE2,
            SAF_RESULT,
            SAF_DEVICE_SER_NUMBER,
            SAF_FILE_DATA,
            SAF_DATA_MD5,
            SAF_FORCED_REQUEST,
            SAF_FORCED_RESPONSE,
            SAF_ACCOUNT_TYPE,
            SAF_COMMODITY_CODE,
            SAF_PAYMENT_DETAILS,
            SAF_PROVIDER_CODE,
            SAF_ID_ACQUIRER,
            SAF_ADDITIONAL_TRX_DATA,
            SAF_RECEIPT_DATA,
            SAF_PULSAR_TAGS,
            SAF_LAST
        }

        /// <summary>
        /// Result of ParsePacket
        /// </summary>
        public enum DecodeErrors
        {
            OK,                 // Пакет принят и разобран
            OK_PARTIAL,         // Принята и разобрана часть пакета (SOH)
            IO_PENDING,         // Пакет ещё не весь
            DATA_LEN_ERROR,     // Объявленная длина не совпадает с принятой
            DATA_ERROR,         // Нет начала пакета (STX/SOH)
            CRC_ERROR,          // Ошибка контрольной суммы
            FORMAT_ERROR,       // Поля тела пакета не разбираются
            ERR_EOT,            // Получен EOT
        }

        // Operation ids used by the library itself
        public const int OPER_KEEP_ALIVE = 21;          // терминал ещё работает, ответ будет позже
        public const int OPER_TERMINAL_REQUEST = 32;    // терминал запрашивает данные у кассира
        public const int OPER_SSL_CONNECTION = 33;      // терминал работает с хостом через библиотеку

        // SAF_CMD_MODE2 of OPER_SSL_CONNECTION
        public const int SSL_OPEN_HOST = 1;             // открыть (закрыть) соединения, адреса в SAF_FILE_DATA
        public const int SSL_WRITE_TO_HOST = 2;         // SAF_CMD_MODE1 0 - записать SAF_FILE_DATA, иначе прочитать
        public const int SSL_FILE_PKCS12 = 3;           // сертификаты и ключи
        // SAF_CMD_MODE1 of SSL_OPEN_HOST
        public const int SSL_CLOSE_CONECTION = 1;

        private enum FieldKind { TEXT, INT, BIN }

        private readonly SortedDictionary<ESAField, byte[]> fields = new SortedDictionary<ESAField, byte[]>();
        private static readonly Encoding enc1251 = Encoding.GetEncoding(1251);

        private static FieldKind KindOf(ESAField field)
        {
            switch (field)
            {
                case ESAField.SAF_CARD_ENTRY_MODE:
                case ESAField.SAF_PIN_ENTRY_MODE:
                case ESAField.SAF_TRX_ID:
                case ESAField.SAF_OPER_ID:
                case ESAField.SAF_STAN:
                case ESAField.SAF_ORG_OPER_ID:
                case ESAField.SAF_TRX_STATUS:
                case ESAField.SAF_TRACK2_MODE:
                case ESAField.SAF_PROCESSING_FLAG:
                case ESAField.SAF_STAN_HOST:
                case ESAField.SAF_RECIPIENT_ADDRESS:
                case ESAField.SAF_CARD_TIMEOUT:
                case ESAField.SAF_CMD_MODE1:
                case ESAField.SAF_CMD_MODE2:
                case ESAField.SAF_RESULT:
                    return FieldKind.INT;
                case ESAField.SAF_FILE_DATA:
                case ESAField.SAF_DATA_MD5:
                case ESAField.SAF_PULSAR_TAGS:
                    return FieldKind.BIN;
                default:
                    return FieldKind.TEXT;
            }
        }

        public void Clear()
        {
            fields.Clear();
        }

        /// <summary>
        /// A null value (or text that is no hex for a binary field) removes the field.
        /// </summary>
        public void SetField(ESAField field, string value)
        {
            byte[] data = null;
            if (value != null)
                data = KindOf(field) == FieldKind.BIN ? String2ByteArray(value) : enc1251.GetBytes(value);
            if (data == null)
                fields.Remove(field);
            else
                fields[field] = data;
        }

        public void SetField(ESAField field, int value)
        {
            fields[field] = enc1251.GetBytes(value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Text of the field, hex for a binary field, null when the field is absent.
        /// </summary>
        public string GetField(ESAField field)
        {
            byte[] data;
            if (!fields.TryGetValue(field, out data))
                return null;
            return KindOf(field) == FieldKind.BIN ? ByteArray2String(data) : enc1251.GetString(data);
        }

        /// <summary>
        /// Integer value of the field, SAPacket.INT_DUMMY when it is absent or no number.
        /// </summary>
        public int GetFieldInt(ESAField field)
        {
            int value;
            string s = GetField(field);
            if (s != null && Int32.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                return value;
            return SAPacket.INT_DUMMY;
        }

        /// <summary>
        /// Raw bytes of the field, null when it is absent.
        /// </summary>
        public byte[] GetFieldBin(ESAField field)
        {
            byte[] data;
            return fields.TryGetValue(field, out data) ? data : null;
        }

        /// <summary>
        /// Builds the body from the set fields, in id order.
        /// </summary>
        public void MakeBody(out byte[] body)
        {
            int len = 0;
            foreach (var pair in fields)
                len += 3 + pair.Value.Length;
            body = new byte[len];
            int pos = 0;
            foreach (var pair in fields)
            {
                body[pos] = (byte)pair.Key;
                body[pos + 1] = (byte)pair.Value.Length;
                body[pos + 2] = (byte)(pair.Value.Length >> 8);
                pair.Value.CopyTo(body, pos + 3);
                pos += 3 + pair.Value.Length;
            }
        }

        /// <summary>
        /// Checks a transport packet (received bytes so far) and takes the fields of its body.
        /// Fields of a part (SOH) are kept, and a field that comes again in the next part is
        /// continued with it.
        /// </summary>
        public DecodeErrors ParsePacket(byte[] packet)
        {
            if (packet == null || packet.Length == 0)
                return DecodeErrors.IO_PENDING;
            int start = 0;
            while (start < packet.Length && packet[start] != (byte)TransportSA.SASignals.STX && packet[start] != (byte)TransportSA.SASignals.SOH)
            {
                if (packet[start] == (byte)TransportSA.SASignals.EOT)
                    return DecodeErrors.ERR_EOT;
                start++;
            }
            if (start == packet.Length)
                return DecodeErrors.DATA_ERROR;
            if (packet.Length - start < 5)
                return DecodeErrors.IO_PENDING;

            byte[] body;
            bool partial = false;
            switch (TransportSA.GetPacketBody(packet, out body))
            {
                case TransportSA.Error.OK:
                    break;
                case TransportSA.Error.OK_PARTIAL:
                    partial = true;
                    break;
                case TransportSA.Error.DATA_LEN_ERROR:
                    return DecodeErrors.DATA_LEN_ERROR;
                case TransportSA.Error.CRC_ERROR:
                    return DecodeErrors.CRC_ERROR;
                default:
                    return DecodeErrors.IO_PENDING;
            }

            var parsed = new List<KeyValuePair<ESAField, byte[]>>();
            for (int pos = 0; pos < body.Length; )
            {
                if (pos + 3 > body.Length)
                    return DecodeErrors.FORMAT_ERROR;
                int len = body[pos + 1] + (body[pos + 2] << 8);
                if (pos + 3 + len > body.Length)
                    return DecodeErrors.FORMAT_ERROR;
                byte[] data = new byte[len];
                Array.Copy(body, pos + 3, data, 0, len);
                parsed.Add(new KeyValuePair<ESAField, byte[]>((ESAField)body[pos], data));
                pos += 3 + len;
            }
            foreach (var pair in parsed)
            {
                // ids this library does not know are skipped
                if (pair.Key >= ESAField.SAF_LAST)
                    continue;
                byte[] old;
                if (fields.TryGetValue(pair.Key, out old))
                {
                    byte[] joined = new byte[old.Length + pair.Value.Length];
                    old.CopyTo(joined, 0);
                    pair.Value.CopyTo(joined, old.Length);
                    fields[pair.Key] = joined;
                }
                else
                    fields[pair.Key] = pair.Value;
            }
            return partial ? DecodeErrors.OK_PARTIAL : DecodeErrors.OK;
        }

        public void TraceFields()
        {
            foreach (var pair in fields)
                Trace.TraceInformation("{0} [{1}] = {2}", pair.Key, pair.Value.Length, GetField(pair.Key));
        }

        /// <summary>
        /// Bytes as hex text: {0x1F, 0xA0} gives "1FA0".
        /// </summary>
        public static string ByteArray2String(byte[] data)
        {
            if (data == null)
                return null;
            var sb = new StringBuilder(data.Length * 2);
            foreach (byte b in data)
                sb.Append(b.ToString("X2"));
            return sb.ToString();
        }

        /// <summary>
        /// Hex text back to bytes; null when the text is no hex.
        /// </summary>
        public static byte[] String2ByteArray(string data)
        {
            if (data == null || data.Length % 2 != 0)
                return null;
            byte[] res = new byte[data.Length / 2];
            for (int i = 0; i < res.Length; i++)
            {
                if (!Byte.TryParse(data.Substring(i * 2, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out res[i]))
                    return null;
            }
            return res;
        }
    }
}
