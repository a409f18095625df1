// Stand-in for clrzmq (namespace ZeroMQ: ZmqContext, ZmqSocket, ZmqMessage, Frame, SocketType), which
// no registry serves: the members 011_LanleLix calls, handing on to NetMQ sockets and messages.
using System;
using System.Collections.Generic;
using NetMQ;
using NetMQ.Sockets;

namespace ZeroMQ
{
    /// <summary>
    /// Only four socket types are defined in this stub, unlike clrzmq, which also has types such as
    /// PAIR, DEALER, ROUTER, PUSH and PULL.
    /// </summary>
    public enum SocketType
    {
        REQ,
        REP,
        PUB,
        SUB
    }

    /// <summary>
    /// This context holds nothing and has no Dispose, unlike clrzmq, whose ZmqContext is
    /// IDisposable and owns the native context its sockets run on.
    /// </summary>
    public class ZmqContext
    {
        public static ZmqContext Create()
        {
            return new ZmqContext();
        }

        public ZmqSocket CreateSocket(SocketType socketType)
        {
            switch (socketType)
            {
                case SocketType.REQ: return new ZmqSocket(new RequestSocket());
                case SocketType.REP: return new ZmqSocket(new ResponseSocket());
                case SocketType.PUB: return new ZmqSocket(new PublisherSocket());
                default: return new ZmqSocket(new SubscriberSocket());
            }
        }
    }

    public class ZmqSocket : IDisposable
    {
        private readonly NetMQSocket _socket;

        internal ZmqSocket(NetMQSocket socket)
        {
            _socket = socket;
        }

        public int SendHighWatermark
        {
            set => _socket.Options.SendHighWatermark = value;
        }

        public void Bind(string endpoint)
        {
            _socket.Bind(endpoint);
        }

        public void Connect(string endpoint)
        {
            _socket.Connect(endpoint);
        }

        public void Subscribe(byte[] prefix)
        {
            ((SubscriberSocket)_socket).Subscribe(prefix);
        }

        public void SendMessage(ZmqMessage message)
        {
            var netMqMessage = new NetMQMessage();
            foreach (var frame in message.Frames)
            {
                netMqMessage.Append(frame.Buffer);
            }
            _socket.SendMultipartMessage(netMqMessage);
        }

        /// <summary>
        /// Blocks until a message arrives.
        /// </summary>
        public ZmqMessage ReceiveMessage()
        {
            return new ZmqMessage(_socket.ReceiveMultipartMessage());
        }

        /// <summary>
        /// Null when the timeout passes with no message.
        /// </summary>
        public ZmqMessage ReceiveMessage(TimeSpan timeout)
        {
            NetMQMessage received = null;
            return _socket.TryReceiveMultipartMessage(timeout, ref received) ? new ZmqMessage(received) : null;
        }

        public void Dispose()
        {
            _socket.Options.Linger = TimeSpan.Zero;
            _socket.Dispose();
        }
    }

    public class Frame
    {
        public Frame(byte[] buffer)
        {
            Buffer = buffer ?? throw new ArgumentNullException(nameof(buffer));
        }

        public byte[] Buffer { get; }

        public static explicit operator byte[](Frame frame)
        {
            return frame.Buffer;
        }
    }

    public class ZmqMessage
    {
        internal readonly List<Frame> Frames = new List<Frame>();

        public ZmqMessage()
        {
        }

        internal ZmqMessage(NetMQMessage message)
        {
            foreach (var frame in message)
            {
                Frames.Add(new Frame(frame.ToByteArray()));
            }
        }

        public void Append(byte[] buffer)
        {
            Frames.Add(new Frame(buffer));
        }

        public Frame First => Frames[0];

        public Frame this[int index] => Frames[index];

        public int FrameCount => Frames.Count;

        /// <summary>
        /// A message received whole holds all its frames.
        /// </summary>
        public bool IsComplete => Frames.Count > 0;
    }
}
