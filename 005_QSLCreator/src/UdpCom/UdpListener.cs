/*
 * Listens on a UDP port and raises OnMessageReceived once for each datagram that arrives while the
 * listener is enabled. Callers reach one shared instance through Instance and call EnableListener
 * before awaiting StartListener, because the receive loop runs only while _MustRun is true. To
 * stop, DisableListener clears the flag and CloseListener closes the socket, which ends the
 * pending receive with an exception; with the flag already false, a SocketException is not logged.
 */
using log4net;
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using static QslCreator.Common.EventObject;

namespace QslCreator.UdpCom
{
  public class UdpListener
  {
    private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private static readonly object _Padlock = new object();
    private static UdpListener _Instance = null;

    private UdpClient _Listener;
    private LogEventArgs _agr;

    private bool _MustRun = false;

    public event EventHandler OnMessageReceived;

    public UdpListener()
    {

    }

    /// <summary>
    ///  Class Singleton
    /// </summary>
    public static UdpListener Instance
    {
      get
      {
        lock (_Padlock)
        {
          // The lock ensures that concurrent first calls create only one instance.
          return _Instance ?? (_Instance = new UdpListener());
        }
      }
    }

    public void CloseListener()
    {
      this._Listener?.Close();
    }

    public void EnableListener()
    {
      this._MustRun = true;
    }

    public void DisableListener()
    {
      this._MustRun = false;
    }

    public async Task StartListener(int lPort, IPAddress lAddress)
    {
      // Each call binds a new client to the port, and the finally block closes and clears it, so a
      // later CloseListener does nothing until the next start.
      this._Listener = new UdpClient(lPort);

      try
      {
        while (this._MustRun)
        {
          UdpReceiveResult recResult = await _Listener.ReceiveAsync();
          // to convert it from Byte to String.  
          String returnData = Encoding.ASCII.GetString(recResult.Buffer);

          // if reading from socket was not canceled
          // then update the status
          // otherwise just end reading operations           
          if (this._MustRun == true)
          {
            _agr = new LogEventArgs
            {
              Data = "UDP Message",
              EventText = "UPDATE"
            };
            // The event carries fixed text, not the received bytes.
            OnMessageReceived?.Invoke(this, _agr);
          }
        }
        return;
      }
      catch (SocketException ex)
      {
        if (this._MustRun == true)
        {
          log.Error("Exception in StartListener");
          log.Error(ex.Message);
          log.Error(ex.StackTrace);
        }
      }
      catch (Exception ex)
      {
        // Any other exception type is logged whether or not the listener was disabled.
        log.Error(ex.Message);
        log.Error(ex.StackTrace);
      }
      finally
      {
        this._Listener.Close();
        this._Listener.Dispose();
        this._Listener = null;
      }
    }
  }
}
