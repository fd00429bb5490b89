using System.Net.Sockets;

namespace Communication
{
    #region Khai bao delegate cho su kien

    /// <summary>
    /// Su kien connected
    /// </summary>
    /// <param name="sender"></param>
    public delegate void Connected(object sender);

    /// <summary>
    /// Su kien ngat ket noi ethernet
    /// </summary>
    /// <param name="sender"></param>
    public delegate void DisConnected(object sender);

    /// <summary>
    /// Su kien loi
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="message"></param>
    public delegate void Error(object sender, string message);

    /// <summary>
    /// su kien nhan du lieu
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="pData"></param>
    public delegate void RecvedBytes(object sender, byte[] pData);

    /// <summary>
    /// Su kien gui
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="pData"></param>
    public delegate void SendedBytes(object sender, byte[] pData);
    #endregion
}
