// Stands in for the Dev_C_Sharp encoder SDK's enums: ErrorCodes, MasterCardType, LostCardMode, GroupNumberSetting.
namespace Dev_C_Sharp
{
    public enum ErrorCodes
    {
        Err_Dev_Open = -1,
        Err_Dev_Port = -2,
        Err_Dev_NULLPort = -3,
        Err_Dev_Port_STILL = -4,
        Err_COM_SETSIZE = -5,
        Err_COM_SETTIME = -6,
        Err_COM_SETSTATE = -7,
        Err_COM_GETSTATE = -8,
        Err_Dev_Send = -9,
        Err_Dev_SYNC = -10,
        Err_Dev_W_BYTE = -11,
        Err_Dev_R_BYTE = -12,
        Err_Dev_Rece = -13,
        Err_Dev_Rece_Head = -14,
        Err_Dev_Rece_End = -15,
        Err_Dev_Rece_Len = -16,
        Err_Dev_Rece_Chk = -17,
        Err_Dev_Rece_Addr = -18,
        Err_Dev_Rece_NULL = -19,
        Err_Dev_Rece_Oper = -20,
        Err_Dev_W_TIMEOUT = -21,
        Err_Dev_R_TIMEOUT = -22,
        Err_Dev_NOANSWER = -23,
        Err_Dev_CMD = -24,
        Err_HID_Send = -25,
        Err_HID_RECE = -26,
        communication_overtime = -27,
        The_card_does_not_exist_or_verify_fail = -28,
        receiving_card_data_error = -29,
        the_parameter_and_order_format_imput_is_wrong = -30,
        unknown_error = -31,
        overtime_operation = -32,
        the_order_code_imput_is_not_existed = -33,
        Err_Data = -34,
        Err_Write_DEF_CHK = -35,
        Err_Write_DEF_ERR = -36,
        Err_Write_DEF_MAK = -37,
        Err_Read_CONFIG = -38,
        Err_Read_DEF = -39,
        Err_Read_CHK = -40,
        reg_UnRegistered = -41,
        reg_TimeOut = -42
    }

    public enum MasterCardType
    {
        Normal = 0
    }

    public enum LostCardMode
    {
        DisableCurrentCard = 1
    }

    public enum GroupNumberSetting
    {
    }
}
