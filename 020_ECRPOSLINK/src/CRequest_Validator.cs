/*
 * Checks a POS_REQUEST's AUDIT_NUMBER and ECR_ID against maximum lengths of 30 and 20. On failure
 * it sets code "01" with a message and returns false.
 */
namespace ECR_POSLINK
{
    class CRequest_Validator
    {
        public static bool Validate(POS_REQUEST req, out string respCode, out string responseMsg)
        {
            respCode = "";
            responseMsg = "";
            bool isValid = true;

            if (req.AUDIT_NUMBER.Length > 30)
            {
                respCode = "01";
                responseMsg = "Audit number character lenght must be between 6-30";
                isValid = false;
            }

            // Runs after the audit check, so if both fail, this message replaces the first one.
            if (req.ECR_ID.Length > 20)
            {
                respCode = "01";
                responseMsg = "ECR ID character lenght must be between 6-20";
                isValid = false;
            }

            return isValid;
        }
    }
}
