namespace DorroNo
{
    /// <summary>
    /// NetworkManager's answer: error is true when the request failed, and response is then null.
    /// </summary>
    public delegate void HandleNetworkResponse<T>(bool error, T response);
}
