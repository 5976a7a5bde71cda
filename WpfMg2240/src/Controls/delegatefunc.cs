namespace WpfMg2240.Controls
{
    /// <summary>
    /// Delegate types for events passed between controls; each carries a raw string, a flag or
    /// nothing.
    /// </summary>
    public delegate void SyncDate(string str);

    public delegate void getTime(string str);

    public delegate void SendData(string str);

    public delegate void NoSave(bool s);

    public delegate void opFunction();

    public struct saveToDeviceStruct
    {
        WpfMg2240.cls.SerialComm com;
    }
    
    public delegate void ScrState(bool state);

    public delegate void ResetDefaultPassword(string password);
    /// <summary>
    /// this delgate is used to change password of the device
    /// </summary>
    /// <param name="pws">the content has been change</param>
    public delegate void ModifyPassword(string pws);

    /// <summary>
    /// this delegate is used to change username of the device
    /// </summary>
    /// <param name="userName">the content has been change</param>
    public delegate void ModifyUserName(string userName);
}
