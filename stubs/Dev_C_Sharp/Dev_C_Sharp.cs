// Stands in for Dev_C_Sharp.Dev_C_Sharp, the key-card encoder device: one card held in memory, written and read back; registration stays refused (no key is accepted).
using System.Text;

namespace Dev_C_Sharp
{
    public class Dev_C_Sharp
    {
        private const int PortHandle = 5;
        private const string DeviceId = "CR60W-STANDIN";

        private Card card;

        public static Dev_C_Sharp Instance { get; } = new Dev_C_Sharp();

        public int OpenPort(int portNumber, int baudrate) => PortHandle;

        public int ClosePort(int portNumber) => 0;

        public int GetVersion(int command, ref string version)
        {
            version = "Dev_C_Sharp stand-in 1.0";
            return 0;
        }

        public int WriteKey(string key) => (int)ErrorCodes.reg_UnRegistered;

        public int GetRegInfo(StringBuilder id, StringBuilder key)
        {
            id.Append(DeviceId);
            return 0;
        }

        public int ChkReg(string id, string key) => (int)ErrorCodes.reg_UnRegistered;

        public int WriteCard(int type, int cardNumber, string dateData, string data, int length, bool buzzer)
        {
            if (data == null || length != data.Length) return (int)ErrorCodes.the_parameter_and_order_format_imput_is_wrong;
            card = new Card { Type = type, Data = data };
            return 0;
        }

        public int ReadCard(out int type, ref string data)
        {
            type = 0;
            if (card == null) return (int)ErrorCodes.The_card_does_not_exist_or_verify_fail;
            type = card.Type;
            data = card.Data;
            return 0;
        }

        public int ReadCardS70(StringBuilder lockData, StringBuilder data)
        {
            if (card == null || card.Type != 1) return (int)ErrorCodes.The_card_does_not_exist_or_verify_fail;
            lockData.Append(card.Data);
            return 1;
        }

        public int ClearCard(int mode)
        {
            if (card == null) return (int)ErrorCodes.The_card_does_not_exist_or_verify_fail;
            if (mode == 1) card.Type = 0;
            else if (mode == 2) card.Data = "";
            else return (int)ErrorCodes.the_parameter_and_order_format_imput_is_wrong;
            return 0;
        }

        private class Card
        {
            public int Type;
            public string Data;
        }
    }
}
