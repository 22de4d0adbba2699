/*
 * Holds the result of one IECR operation as a flat set of public auto-properties that COM clients
 * read directly. It does no parsing or validation, so each member stays null (or 0 for the two
 * doubles) until the code that produces the response assigns it.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace ECR_POSLINK
{
    /// <summary>
    /// AutoDual builds a class interface from the public members in declaration order, so
    /// reordering, removing or inserting properties changes that interface and can break
    /// early-bound COM clients. The fixed Guid keeps the class identity stable, and Serializable
    /// lets the whole object be serialized with its current values.
    /// </summary>
    [Serializable,
    ComVisible(true),
    Guid("20F878C6-3924-4BF0-9DC6-4E18A19C11E4"),
    ClassInterface(ClassInterfaceType.AutoDual)]

    public class POS_Response
    {
        /// <summary>
        /// COM clients need a public parameterless constructor to create the class; it assigns
        /// nothing, so every string property starts as null.
        /// </summary>
        public POS_Response()
        {
        }

        public String MESSAGE_LENGHT
        {
            get;
            set;
        }

        public String AUDIT_NUMBER
        {
            get;
            set;
        }

        public String TRANDATE
        {
            get;
            set;
        }

        public String TERMINAL_ID
        {
            get;
            set;
        }

        public String ECR_ID
        {
            get;
            set;
        }

        public String TRANSACTION_TYPE
        {
            get;
            set;
        }

        public String MODE_OF_PAYMENT

        {
            get;
            set;
        }

        public String RESPONSE_CODE
        {
            get;
            set;
        }

        public String RESPONSE_DESCRPTION
        {
            get;
            set;
        }

        public String BANK_NAME
        {
            get;
            set;
        }
        public String MASKED_PAN
        {
            get;
            set;
        }
        public String RRN1
        {
            get;
            set;
        }

       public String RRN2
        {
            get;
            set; 
        }

        public String CARD_TYPE
        {
            get;
            set;
        }

        public String APPROVAL_CODE
        {
            get;
            set;
        }

        public String HOLDER_NAME
        {
            get;
            set;
        }

        public String HOLDER_PHONE
        {
            get;
            set;
        }

        public String CARD_EXPIRY_DATE
        {
            get;
            set;
        }

        /// <summary>
        /// AMOUNT and FEE_AMOUNT are the only non-string members; as doubles they default to 0, so
        /// an amount that was never set cannot be told apart from a zero amount.
        /// </summary>
        public double AMOUNT
        {
            get;
            set;
        }

        public double FEE_AMOUNT
        {
            get;
            set;
        }

        public String BUFFER_LENGHT
        {
            get;
            set;
        }

        public String ID
        {
            get;
            set;
        }

        public String MSG
        {
            get;
            set;
        }

        public String TRAN_NUMBER
        {
            get;
            set;
        }

        public String DUPLICATE_RESPONSE_CODE
        {
            get;
            set;
        }

        public String STATUS_CODE
        {
            get;
            set;
        }

        public String STATUS_DESCRIPTION
        {
            get;
            set;
        }

        public String MERCHANTID
        {
            get;
            set;
        }

        public String MERCHANTNAME
        {
            get;
            set;
        }

        public String MERCHANTADDRESS
        {
            get;
            set;
        }

        public String TRACENO
        {
            get;
            set;
        }

        public String AID
        {
            get;
            set;
        }

        public String TRANCURRENCY
        {
            get;
            set;
        }

        public String AC
        {
            get;
            set;
        }
    }
}
