namespace DORVANIA.Enum
{
    /// <summary>
    /// Link state that the polling loop reports to the picture form.
    /// </summary>
    public enum ConnectEnum
    {
        Connecting,
        Connect,
        LostConnect
    }
}
