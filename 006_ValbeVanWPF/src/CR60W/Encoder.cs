/*
 * Wraps a shared reader/writer instance in static calls that program, read and clear cards and
 * handle device registration. Each write builds a date string and a data string, and the private
 * WriteToCard opens port 0, sends them with a numeric card type, closes the port, turns a nonzero
 * result into an exception whose text comes from GetError, and records the card through
 * Shared.LogCard. Room, building and floor numbers become two hex digits each, so each must fit in
 * one byte. Reads and clears also open and close the port themselves, so callers need not call
 * OpenPort first.
 */
using System;
using System.Linq;
using System.Text;
using ValbeVan.Entities;
using Dev_C_Sharp;
using ValbeVan.Common.Enums;

namespace ValbeVan.WPF.CR60W
{
    public static class Encoder
    {
        /// <summary>
        /// Casts the raw result code to ErrorCodes and maps it to a message; any code with no
        /// matching case, including values outside the enum, falls through to the default text.
        /// </summary>
        private static string GetError(int code)
        {
            switch ((ErrorCodes)code)
            {
                case ErrorCodes.Err_Dev_Open:
                    return "Port has been opened";

                case ErrorCodes.Err_Dev_Port:
                    return "Open port failure";

                case ErrorCodes.Err_Dev_NULLPort:
                    return "could not be opened";

                case ErrorCodes.Err_Dev_Port_STILL:
                    return "close port failure";

                case ErrorCodes.Err_COM_SETSIZE:
                    return "COM space setting failure";
                case ErrorCodes.Err_COM_SETTIME:
                    return "COM overtime setting failure\t";
                case ErrorCodes.Err_COM_SETSTATE:
                    return "COM status setting failure";
                case ErrorCodes.Err_COM_GETSTATE:
                    return "getting COM status failure";


                case ErrorCodes.Err_Dev_Send:
                    return "Sending data failure";

                case ErrorCodes.Err_Dev_SYNC:
                    return "Sending source data failure";

                case ErrorCodes.Err_Dev_W_BYTE:
                    return "Sending 1byte data failure";

                case ErrorCodes.Err_Dev_R_BYTE:
                    return "receiving 1byte data failure";

                case ErrorCodes.Err_Dev_Rece:
                    return "receiving data failure";

                case ErrorCodes.Err_Dev_Rece_Head:
                    return "receiving source data file failure";

                case ErrorCodes.Err_Dev_Rece_End:
                    return "error in the end part of data file when receiving";

                case ErrorCodes.Err_Dev_Rece_Len:
                    return "error data file lenghth when receiving";

                case ErrorCodes.Err_Dev_Rece_Chk:
                    return "error verification of the data file when receiving";

                case ErrorCodes.Err_Dev_Rece_Addr:
                    return "data file receiving does not belong to this PC";

                case ErrorCodes.Err_Dev_Rece_NULL:
                    return "receiving empty data file";

                case ErrorCodes.Err_Dev_Rece_Oper:
                    return "fail to operate the device";

                case ErrorCodes.Err_Dev_W_TIMEOUT:
                    return "overtime for sending data";

                case ErrorCodes.Err_Dev_R_TIMEOUT:
                    return "overtime for receiving data";

                case ErrorCodes.Err_Dev_NOANSWER:
                    return "response from the device";

                case ErrorCodes.Err_Dev_CMD:
                    return "unrecognized operation";

                case ErrorCodes.Err_HID_Send:
                    return "sending data fail";

                case ErrorCodes.Err_HID_RECE:
                    return "receiving data fail";

                case ErrorCodes.communication_overtime:
                    return "communication_overtime";

                case ErrorCodes.The_card_does_not_exist_or_verify_fail:
                    return "The_card_does_not_exist_or_verify_fail";

                case ErrorCodes.receiving_card_data_error:
                    return "receiving_card_data_error";

                case ErrorCodes.the_parameter_and_order_format_imput_is_wrong:
                    return "the_parameter_and_order_format_imput_is_wrong";

                case ErrorCodes.unknown_error:
                    return "unknown_error";

                case ErrorCodes.overtime_operation:
                    return "overtime_operation";

                case ErrorCodes.the_order_code_imput_is_not_existed:
                    return "the_order_code_imput_is_not_existed";

                case ErrorCodes.Err_Data:
                    return "Packet contains illegal characters";

                case ErrorCodes.Err_Write_DEF_CHK:
                    return "Write card default check failed";

                case ErrorCodes.Err_Write_DEF_ERR:
                    return "Write card data default check failed";

                case ErrorCodes.Err_Write_DEF_MAK:
                    return "Write card data combo error";

                case ErrorCodes.Err_Read_CONFIG:
                    return "Illegal card(not the card of the hotel)";

                case ErrorCodes.Err_Read_DEF:
                    return "Read card default data failed";

                case ErrorCodes.Err_Read_CHK:
                    return "Check card data failed";

                case ErrorCodes.reg_UnRegistered:
                    return "UnRegistered";

                case ErrorCodes.reg_TimeOut:
                    return "TimeOut";

                default:
                    return "an unknown error occurred";
            }
        }

        /// <summary>
        /// Takes the building number through Floor.Building, so both Floor and Building must be set
        /// on the room.
        /// </summary>
        private static string GetRoomData(Room room, int subroom = 1) =>
            GetRoomData(room.Floor.Building.No, room.Floor.No, room.No, subroom);

        private static string GetRoomData(RoomView room, int subroom = 1) =>
            GetRoomData(room.BuildingNo, room.FloorNo, room.No, subroom);

        /// <summary>
        /// Packs four numbers into eight hex characters, two per value; for example building 1,
        /// floor 2, room 10, sub-room 1 gives "01020A01". A value above 255 would need more than
        /// two digits, so it is rejected before formatting.
        /// </summary>
        private static string GetRoomData(int buildingNo, int floorNo, int roomNo, int subroom = 1)
        {
            if (buildingNo > 0xff) throw new InvalidOperationException("Building number cannot be higher than 255");
            if (floorNo > 0xff) throw new InvalidOperationException("Floor number cannot be higher than 255");
            if (roomNo > 0xff) throw new InvalidOperationException("Room number cannot be higher than 255");
            if (subroom > 0xff) throw new InvalidOperationException("Sub-room number cannot be higher than 255");

            return $"{buildingNo:X2}{floorNo:X2}{roomNo:X2}{subroom:X2}";
        }
       
        /// <summary>
        /// Every OpenPort call uses this same rate.
        /// </summary>
        private static readonly int _baudrate = 115200;
        /// <summary>
        /// One instance is shared by every method here, so all calls go through the same port
        /// state.
        /// </summary>
        private static readonly Dev_C_Sharp.Dev_C_Sharp _cmd = Dev_C_Sharp.Dev_C_Sharp.Instance;

        /// <summary>
        /// Success means the returned value is greater than 4; anything from 4 down counts as
        /// failure.
        /// </summary>
        public static bool OpenPort(int m_portnum = 0) => _cmd.OpenPort(m_portnum, _baudrate) > 4;

        public static void ClosePort(int m_portnum = 0) => _cmd.ClosePort(m_portnum);

        /// <summary>
        /// An empty or null key falls back to the configured key, and any result of zero or above
        /// counts as success.
        /// </summary>
        public static bool Register(string key = "")
        {
            if(string.IsNullOrEmpty(key)) key = App.Config.CR60WKey;
            
            App.Log("Registering device key");
            var res = _cmd.WriteKey(key);
            App.Log($"CRW60 reg response: {res}");
            return res >= 0;
        }

        public static bool WriteGuestCard(int cardNumber, DateTime date, Room room) =>
            WriteToCard(6, cardNumber, date, GetRoomData(room));

        public static bool WriteGuestCard(int cardNumber, DateTime date, RoomView room) =>
            WriteToCard(6, cardNumber, date, GetRoomData(room));

        /// <summary>
        /// The low seven bits of tim are kept and 128 is added, so the byte always has its top bit
        /// set; the default 20 gives 148, written as "0094", and 200 becomes 72 + 128 = 200,
        /// written as "00C8".
        /// </summary>
        public static bool WriteAuthCard(int cardNumber, DateTime date, int tim = 20) =>
            WriteToCard(0, cardNumber, date, $"00{(tim & 0x7f) + 128:X2}");

        public static bool WriteCloseCard(int cardNumber, DateTime date) => WriteToCard(0, cardNumber, date, "0100");

        public static bool WriteRecordCard(int cardNumber, DateTime date) => WriteToCard(1, cardNumber, date, "FF");

        /// <summary>
        /// The card's date is set one hour after the current time.
        /// </summary>
        public static bool WriteRoomNumberCard(int cardNumber, Room room) =>
            WriteToCard(2, cardNumber, DateTime.Now.AddHours(1), GetRoomData(room));


        /// <summary>
        /// The data is the current time from Shared.Now as twelve digits, and the card's date is
        /// one day ahead.
        /// </summary>
        public static bool WriteTimeSyncCard(int cardNumber) => WriteToCard(3,
            cardNumber,
            DateTime.Now.AddDays(1),
            Shared.Now.ToString("yyyyMMddHHmm"));

        /// <summary>
        /// The lost card number takes six hex digits and the mode two decimal digits; for example
        /// card 255 with mode 1 gives "0000FF01".
        /// </summary>
        public static bool WriteLostCard(int cardNumber, LostCardMode mode, int lostCardNumber) => WriteToCard(4,
            cardNumber,
            DateTime.Now.AddDays(1),
            $"{lostCardNumber:X6}{(int) mode:00}");

        /// <summary>
        /// Passes a fixed date string and empty data, so the data length sent is zero.
        /// </summary>
        public static bool WriteCheckoutCard(int cardNumber) => 
            WriteToCard(7, 
                cardNumber,
                "201305051200",
                "");

        /// <summary>
        /// The data is the setting as two decimal digits followed by two hex digits per group;
        /// setting 2 with groups 1 and 16 gives "020110". With no groups only the setting is
        /// written.
        /// </summary>
        public static bool WriteGroupNumberSettingCard(int cardNumber, GroupNumberSetting setting, params int[] groups)
        {
            if (groups.Any(x => x > 0xff)) throw new InvalidOperationException("Group setting number cannot be higher than 255");

            return WriteToCard(5, cardNumber, DateTime.Now.AddDays(1), $"{(int) setting:00}{string.Join("", groups.Select(x => x.ToString("X2")))}");
        }

        /// <summary>
        /// Here the date argument is tomorrow's date plus the current hour and minute, and the data
        /// is "00", the hour and minute ten hours from now, then each group as two hex digits. At
        /// 14:30 with group 10, the data is "000030" followed by "0A".
        /// </summary>
        public static bool WriteGroupNumberCard(int cardNumber, params int[] groups)
        {
            if (groups.Any(x => x > 0xff)) throw new InvalidOperationException("Group setting number cannot be higher than 255");

            var startTime = DateTime.Now.AddHours(10).TimeOfDay;
            var endTime = DateTime.Now.TimeOfDay;
            var startDate = "00" + (DateTime.Now.Date + startTime).ToString("HHmm") +
                            string.Join("", groups.Select(x => x.ToString("X2")));
            var endDate = DateTime.Now.AddDays(1).ToString("yyyyMMdd") + (DateTime.Now.Date + endTime).ToString("HHmm");
            
            return WriteToCard(9, cardNumber, endDate, startDate);
        }

        /// <summary>
        /// Built like the group card: the data is the type as two decimal digits, the hour and
        /// minute ten hours ahead, then "0000"; the date argument is tomorrow plus the current hour
        /// and minute. This sends type 10, and the master card below uses the same layout with type
        /// 11.
        /// </summary>
        public static bool WriteEmmergencyCard(int cardNumber, MasterCardType type)
        {
            var startTime = DateTime.Now.AddHours(10).TimeOfDay;
            var endTime = DateTime.Now.TimeOfDay;
            var startDate = $"{(int) type:00}" + (DateTime.Now.Date + startTime).ToString("HHmm") +
                            "0000";
            var endDate = DateTime.Now.AddDays(1).ToString("yyyyMMdd") + (DateTime.Now.Date + endTime).ToString("HHmm");
            
            return WriteToCard(10, cardNumber, endDate, startDate);
        }

        public static bool WriteMasterCard(int cardNumber, MasterCardType type)
        {
            var startTime = DateTime.Now.AddHours(10).TimeOfDay;
            var endTime = DateTime.Now.TimeOfDay;
            var startDate = $"{(int) type:00}" + (DateTime.Now.Date + startTime).ToString("HHmm") +
                            "0000";
            var endDate = DateTime.Now.AddDays(1).ToString("yyyyMMdd") + (DateTime.Now.Date + endTime).ToString("HHmm");
            
            return WriteToCard(11, cardNumber, endDate, startDate);
        }

        /// <summary>
        /// The last four data characters are the building number in two hex digits followed by
        /// "00"; this sends type 13.
        /// </summary>
        public static bool WriteBuildingCard(int cardNumber, MasterCardType type, Building building)
        {
            var startTime = DateTime.Now.AddHours(10).TimeOfDay;
            var endTime = DateTime.Now.TimeOfDay;
            var startDate = $"{(int) type:00}" + (DateTime.Now.Date + startTime).ToString("HHmm") +
                            $"{building.No:X2}00";
            var endDate = DateTime.Now.AddDays(1).ToString("yyyyMMdd") + (DateTime.Now.Date + endTime).ToString("HHmm");
            
            return WriteToCard(13, cardNumber, endDate, startDate);
        }

        /// <summary>
        /// The last four data characters are the building and floor numbers in two hex digits each;
        /// at 08:15 with type 1, building 2 and floor 3, the data is "0118150203". This sends type
        /// 12.
        /// </summary>
        public static bool WriteFloorCard(int cardNumber, MasterCardType type, Floor floor)
        {
            var startTime = DateTime.Now.AddHours(10).TimeOfDay;
            var endTime = DateTime.Now.TimeOfDay;
            var startDate = $"{(int) type:00}" + (DateTime.Now.Date + startTime).ToString("HHmm") +
                            $"{floor.Building.No:X2}{floor.No:X2}";
            var endDate = DateTime.Now.AddDays(1).ToString("yyyyMMdd") + (DateTime.Now.Date + endTime).ToString("HHmm");
            
            return WriteToCard(12, cardNumber, endDate, startDate);
        }

        /// <summary>
        /// The version string starts empty and is filled through the ref argument; it is returned
        /// as filled, without any result check.
        /// </summary>
        public static string GetVersion()
        {
            var version = "";
            _cmd.GetVersion(22, ref version);
            
            App.Log("CRW60 version: " + version);

            return version;
        }
        
        /// <summary>
        /// Formats the DateTime and passes it on to the string overload, where the port handling
        /// and result check happen.
        /// </summary>
        private static bool WriteToCard(int type, int cardNumber, DateTime date, string data, bool buzzer=true) => 
            WriteToCard(type, cardNumber, date.ToString("yyyMMddHHmm"), data, buzzer);

        /// <summary>
        /// The port is closed before the result is checked, so a failed write still closes it. Only
        /// a result of 0 counts as success; then the write is logged to Shared.LogCard and true is
        /// returned, so a caller never sees false.
        /// </summary>
        private static bool WriteToCard(int type, int cardNumber, string dateData, string data, bool buzzer=true)
        {
            if (!OpenPort()) throw new InvalidOperationException("Could not open port");

            App.Log("Writing data to card: {0}", new { type, cardNumber, dateData, data, data.Length, buzzer });

            var res = _cmd.WriteCard(type, cardNumber, dateData , data, data.Length, buzzer);
            ClosePort();

            App.Log($"CRW60 card write response: {res}");

            if (res != 0) throw new InvalidOperationException(GetError(res));

            Shared.LogCard(type, cardNumber, dateData, data);

            return true;
        }
        
        /// <summary>
        /// Returns the card type and data as read; the port is opened here and closed before the
        /// result code is checked.
        /// </summary>
        public static CardResponse ReadCard()
        {
            if (!OpenPort()) throw new InvalidOperationException("Could not open port");

            var data = "";
           
            // This read closes the port afterwards, as writes do. Unlike writes, only negative codes are
            // errors here, and positive codes are returned as success.
            var code = _cmd.ReadCard(out var type, ref data);
            ClosePort();
           
            App.Log($"CRW60 card read response: {code}, type: {type}, data: {data}");
            
            if (code < 0) throw new InvalidOperationException(GetError(code));
           
            return new CardResponse
            {
                Data = data.ToString(), 
                Type = type
            };
        }

        /// <summary>
        /// The buffers hold up to 2048 and 7680 characters. Only a positive result counts as
        /// success; otherwise the raw code is put in the exception text instead of going through
        /// GetError.
        /// </summary>
        public static S70CardResponse ReadFromRecordCard()
        {
            var lockData = new StringBuilder(2048);
            var data = new StringBuilder(7680);
            var rs = _cmd.ReadCardS70(lockData, data);

            if (rs > 0) return new S70CardResponse
            {
                LockInfo = lockData.ToString(),
                Data = data.ToString()
            };

            throw new InvalidOperationException($"operation fail, error code：{rs}");
        }

        /// <summary>
        /// Sends ClearCard with 1; only a result of 0 counts as success, and any other code is
        /// thrown with its GetError text.
        /// </summary>
        public static bool ClearCardType()
        {
            if (!OpenPort()) throw new InvalidOperationException("Could not open port");

            var res = _cmd.ClearCard(1);
            ClosePort();
            
            return res == 0 ? true : throw new InvalidOperationException(GetError(res));
        }

        /// <summary>
        /// Same handling as ClearCardType, but sends ClearCard with 2.
        /// </summary>
        public static bool ClearCardData()
        {
            if (!OpenPort()) throw new InvalidOperationException("Could not open port");
            
            var res = _cmd.ClearCard(2);
            ClosePort();
            
            return res == 0 ? true : throw new InvalidOperationException(GetError(res));
        }

        /// <summary>
        /// Fills the id and key buffers, up to 256 characters each, and returns them with the raw
        /// code; no code is treated as an error here, so callers must check Code.
        /// </summary>
        public static RegDetails GetRegDetails()
        {
            var id = new StringBuilder(256);
            var key = new StringBuilder(256);

            var code = _cmd.GetRegInfo(id, key);

            App.Log($"CRW60 card read response: {code}, id: {id}");

            return new RegDetails
            {
                Id = id.ToString(), 
                Key = key.ToString(),
                Code = code
            };
        }
        
        /// <summary>
        /// Returns the ChkReg result unchanged for the id and key taken from GetRegDetails.
        /// </summary>
        public static int GetValidDays(RegDetails reg) => _cmd.ChkReg(reg.Id, reg.Key);
    }

    /// <summary>
    /// Holds the card type and data string returned by ReadCard.
    /// </summary>
    public class CardResponse
    {
        public int Type { get; set; }
        public string Data { get; set; }
    }

    /// <summary>
    /// Holds the lock information and data strings returned by ReadFromRecordCard.
    /// </summary>
    public class S70CardResponse
    {
        public string LockInfo { get; set; }
        public string Data { get; set; }
    }

    /// <summary>
    /// Holds the registration id, key and result code returned by GetRegDetails; Code can be set
    /// only inside this assembly.
    /// </summary>
    public class RegDetails
    {
        public string Id { get; set; }
        public string Key { get; set; }
        public int Code { get; internal set; }
    }
}
