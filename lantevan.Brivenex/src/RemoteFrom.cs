namespace lantevan.Brivenex
{
    /// <summary>
    /// 发起遥控的程序: sent to the phone in the remote-control start data.
    /// </summary>
    public enum RemoteFrom
    {
        Brivenex,
        Book
    }
}
