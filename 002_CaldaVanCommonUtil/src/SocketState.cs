/*
 * Holds the state of one socket connection owned by a MessageSocket. Incoming data has two equal
 * 16384-byte buffers, chosen by IsBuffer1, plus a block-sized buffer and a length for a partial
 * block. Outgoing data has a message queue, a block-sized send buffer, an event and an active
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace CaldaVan.CommonUtil
{
  public class SocketState : DisposableBase
  {
    public MessageSocket Parent { get; private set; }
    public Socket Socket { get; private set; }
    public object Data { get; private set; }
    public byte Type { get; set; }

    /// <summary>
    /// Selects which receive buffer is current; it starts true, so FromRemoteBuffer1 comes first.
    /// </summary>
    public bool IsBuffer1 { get; set; }
    public byte[] FromRemoteBuffer1 { get; private set; }
    public byte[] FromRemoteBuffer2 { get; private set; }
    /// <summary>
    /// Holds one message block; FromRemotePartLen counts how many of its bytes are filled and
    /// starts at 0.
    /// </summary>
    public byte[] FromRemotePartial { get; private set; }
    public int FromRemotePartLen { get; private set; }
    public MessageBase FromRemoteMessage { get; set; }

    public byte[] ToRemoteBuffer { get; private set; }
    public Queue<MessageBase> ToRemoteQueue { get; private set; }
    /// <summary>
    /// Created unsignaled, so a wait blocks until Set; each Set releases one waiter and then
    /// resets.
    /// </summary>
    public AutoResetEvent ToRemoteEvent { get; private set; }
    public bool IsSendActive { get; set; }
    public string LastError { get; set; }

    public SocketState(MessageSocket parent, Socket socket)
    {
      this.Parent = parent;
      this.Socket = socket;
      this.Data = null;
      this.Type = 0;
      this.IsBuffer1 = true;
      this.FromRemoteBuffer1 = new byte[16384];
      this.FromRemoteBuffer2 = new byte[16384];
      this.FromRemotePartial = new byte[MessageBase.MessageBlockSize];
      this.FromRemotePartLen = 0;
      this.FromRemoteMessage = null;
      this.ToRemoteBuffer = new byte[MessageBase.MessageBlockSize];
      this.ToRemoteQueue = new Queue<MessageBase>();
      this.ToRemoteEvent = new AutoResetEvent(false);
      this.IsSendActive = false;
    }

    protected override void Dispose(bool disposing)
    {
    }
  }
}
