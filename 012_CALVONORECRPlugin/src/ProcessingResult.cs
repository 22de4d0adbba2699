/*
 * Outcome passed to ProcessingFinished listeners; TranData stays null unless a reply was parsed.
 */
namespace CALVONOR.ECRPlugin
{
    public class ProcessingResult
    {
        public TransactionStatus Status;
        public TransactionData TranData;

    }
}
