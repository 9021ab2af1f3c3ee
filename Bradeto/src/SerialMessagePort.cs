/*
 * Wraps a serial port as a computing module that writes consumed messages out and returns received
 * bytes as produced messages. Opening opens the port if it is not already open and declares
 * failure when it stays closed; closing closes the port if needed and then declares closed. Reads
 * and writes do nothing while the port is closed, and no signals are produced.
 */
using System;

namespace Bradeto
{
  using System.IO.Ports;

        /*
          Message channel, communicates via the computer's serial port.
         */
  public class SerialMessagePort : ComputingModule, IMessageProducer, IMessageConsumer, ISignalProducer
  {
    #region Declarations

    private SerialPort _Port;

    public SerialMessagePort()
      : this(new SerialPort())
    {
    }

    public SerialMessagePort(string aPortName)
      : this(new SerialPort(aPortName))
    {
    }

    public SerialMessagePort(SerialPort aPort)
    {
      _Port = aPort;
    }
    #endregion

    public SerialPort Implementation
    {
      get
      {
        return _Port;
      }
    }

    protected override void DoOpen() // Abstract method override
    {
      if(!_Port.IsOpen)
        _Port.Open();
      if(_Port.IsOpen)
        DeclareOpen();
      else
        DeclareFailed(new Exception("Serial port did not open"));
    }

    protected override void DoClose() // Abstract method override
    {
      if(_Port.IsOpen)
        _Port.Close();
      DeclareClosed();
    }

    public byte[] ProduceMessage()
    {

      if(_Port.IsOpen)
      {
        // Only bytes already buffered are read, so one message is whatever has arrived so far;
        // null means nothing was waiting or the port is closed.
        int available = _Port.BytesToRead;
        if(available > 0)
        {
          Byte[] message = new byte[available];
          // Read may return fewer bytes than asked for, so the message is cut to what was read.
          Array.Resize(ref message, _Port.Read(message, 0, available));
          return message;
        }
      }
      return null;
    }

    public void ConsumeMessage(byte[] aMessage)
    {
      if(_Port.IsOpen)
        _Port.Write(aMessage, 0, aMessage.Length);
    }

    public SignalEvent ProduceSignal()
    {
      return null;
    }
  }
}
