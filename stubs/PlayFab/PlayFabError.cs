// Stand-in for the PlayFab SDK's PlayFabError and PlayFabErrorCode: the error a failed call hands to its
// error callback. The codes are the ones the game checks plus the ones the in-process server raises.
namespace PlayFab
{
    public enum PlayFabErrorCode
    {
        InvalidParams,
        NotAuthenticated,
        AccountNotFound,
        AccountBanned,
        InvalidFacebookToken,
        NameNotAvailable,
        AccountAlreadyLinked,
        LinkedAccountAlreadyClaimed,
        LinkedIdentifierAlreadyClaimed,
        AccountNotLinked,
        InvalidReceipt,
        ReceiptAlreadyUsed,
        ServiceUnavailable,
    }

    public class PlayFabError
    {
        public string ApiEndpoint;
        public PlayFabErrorCode Error;
        public string ErrorMessage;

        public string GenerateErrorReport()
        {
            return ApiEndpoint + ": " + ErrorMessage;
        }
    }
}
