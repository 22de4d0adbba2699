/*
 * Contract for terminal operations. Each reports failure text through the out string, and the
 * UPSLECR implementation returns a null response when the terminal exchange fails.
 */
namespace TELVITO.IObjects
{
    public interface IPosCalls
    {
        CPOSResponse Purchase(CPOSRequest request, out string errorDescription);
        CPOSResponse Reversal(CPOSRequest request, out string errorDescription);

        CPOSResponse Refund(CPOSRequest request, out string errorDescription);

        CPOSResponse Reconciliation(string terminalID, out string errorDescription);
        string TestConnection(CPOSRequest request, out string description);
    }
}
