/*
 * Declares a COM-visible contract of seven operations, each taking a POS_REQUEST and returning a
 * POS_Response; the fixed Guid gives COM clients a stable identity for this interface.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace ECR_POSLINK
{
    [Guid("D212BECF-E8C2-48E5-9E21-318027F3E347"),ComVisible(true)]

       public  interface IECR
        {
            POS_Response Payment(POS_REQUEST tranRequest);
            POS_Response Reversal(POS_REQUEST tranRequest);
            POS_Response Print_Duplicate_Reciept(POS_REQUEST tranRequest);
            POS_Response Pre_Authorisation(POS_REQUEST tranRequest);
            POS_Response Sales_Completion(POS_REQUEST tranRequest);
            POS_Response Refund(POS_REQUEST tranRequest);
            POS_Response Ping(POS_REQUEST tranRequest);
        }
}
