/*
 * Sends and receives length-framed protobuf messages over one TCP socket using the asynchronous
 * Begin/End socket calls. A frame is a 2-byte length header followed by a body holding one
 * name-length byte, the UTF-8 type name and the serialized message. A header of zero means a
 * 4-byte length follows, and that body is read into a freshly allocated buffer. Receiving is a
 * chain of callbacks in which each completed read starts the next one, so only one receive is
 * requested at a time and the receive fields are used without a lock. Sending goes through one
 * shared buffer, so messages passed to Send while a frame is still in flight wait in a queue that
 * the send callback drains under sending_locker; type names, decoded messages, errors and
 * disconnects all go through Manager.Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using ProtoBuf;
using ProtoBuf.Meta;

namespace dorvaVik.Network
{
    public class Connection
    {
        /// <summary>
        /// Size in bytes of the small-frame header, a ushort holding the body length; it is also
        /// the offset where the body starts in sendBuffer and the size of the first read of every
        /// frame.
        /// </summary>
        internal static int PacketHeaderSize = 2;
        /// <summary>
        /// Size of the uint32 length that follows a small header of zero and announces a big body.
        /// </summary>
        internal static int PacketBigHeaderSize = 4;
        /// <summary>
        /// Capacity of staticReceiveBuffer and of the body part of sendBuffer; an incoming small
        /// header must be below this value (32768), so the largest accepted small body is 32767
        /// bytes. These sizes are static and writable, so a change affects every Connection, but
        /// buffers already allocated keep their size.
        /// </summary>
        internal static int PacketBodySize = 32 * 1024;
        /// <summary>
        /// A big body length of zero, or of this value (268435456) or more, is rejected and the
        /// connection is dropped.
        /// </summary>
        internal static int PacketBigBodySize = 256 * 1024 * 1024;

        Socket socket;
        /// <summary>
        /// Array the current read lands in: staticReceiveBuffer for headers and small bodies, or a
        /// per-packet array while a big body is read.
        /// </summary>
        byte[] receiveBuffer;
        /// <summary>
        /// Allocated once by Start; its being non-null also marks the connection as started, so a
        /// second Start call issues no second read.
        /// </summary>
        byte[] staticReceiveBuffer;
        /// <summary>
        /// Reused for every outgoing frame, header at offset 0 and body after it; it must not be
        /// rewritten while leftSendingBytes is above zero, which Send and OnSendMessage keep by
        /// queuing.
        /// </summary>
        byte[] sendBuffer;
        /// <summary>
        /// Messages waiting for the in-flight frame to finish, sent in FIFO order by OnSendMessage;
        /// created on the first Send.
        /// </summary>
        Queue sendQueue;
        /// <summary>
        /// The next read always starts at totalRecvingBytes minus this value, so a partial read
        /// resumes where the previous one ended.
        /// </summary>
        int lefeRecvingBytes;   //剩余需要接收的字节数
        int totalRecvingBytes;  //总共需要接收的字节数
        /// <summary>
        /// Above zero means a frame is in flight; Send uses it to choose between queuing and
        /// sending at once.
        /// </summary>
        int leftSendingBytes;   //剩余需要发送的字节数
        int totalSendingBytes;  //总共需要发送的字节数
        /// <summary>
        /// Guards leftSendingBytes, totalSendingBytes and the queue between Send on the caller's
        /// thread and OnSendMessage on the completion thread.
        /// </summary>
        object sending_locker = new object();   //线程发送函数队列锁
        /// <summary>
        /// Includes both endpoints only while the socket reports Connected; the text is used in log
        /// lines throughout the class.
        /// </summary>
        public override string ToString()
        {
            if (socket != null && socket.Connected)
            {
                return "Connection " + socket.LocalEndPoint.ToString() + " to " + socket.RemoteEndPoint.ToString();
            }
            return "Connection";
        }
        public Connection() { }
        /// <summary>
        /// Wraps an already connected socket, such as an accepted one; Start must then be called to
        /// begin receiving, since within this class only OnConnected calls it.
        /// </summary>
        public Connection(Socket incomingSocket)
        {
            socket = incomingSocket;
        }
     
        /// <summary>
        /// Shuts down the receive side and closes a connected socket, letting Close wait up to
        /// timeout seconds for unsent data; a socket that is no longer connected is simply closed,
        /// and a null socket is ignored.
        /// </summary>
        public void Disconnect(int timeout = 0)
        {
            if (socket != null && socket.Connected)
            {
                socket.Shutdown(SocketShutdown.Receive);
                socket.Close(timeout);
            }
            else
            {
                if (socket != null)
                {
                    socket.Close();
                }
            }
        }

        /// <summary>
        /// Returns true at once if already connected and false only when the address yields no IPv4
        /// address; otherwise it starts an asynchronous connect and returns true even when starting
        /// it throws, since the outcome arrives through OnConnected or OnConnectionError.
        /// </summary>
        public bool Connect(string address, int port, int receiveTimeout, int sendTimeout)
        {
            if (socket != null && socket.Connected)
            {
                return true;
            }

            IPAddress ip = Manager.Instance.GetIpAddressV4(address);
            if (ip == null)
            {
                Manager.Instance.Log(LogLevel.LL_ERROR, "address " + address + " is not a vaild address");
                return false;
            }
            Manager.Instance.Log(LogLevel.LL_MESSAGE, "connect to " + ip + ":" + port);
            try
            {
                IPEndPoint endPoint = new IPEndPoint(ip, port);
                // A fresh socket replaces any earlier one that is not connected.
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // These timeouts are replaced in OnConnected by 3000 ms for send and 5000 ms for
                // receive.
                socket.ReceiveTimeout = receiveTimeout;
                socket.SendTimeout = sendTimeout;
                socket.BeginConnect(endPoint, new AsyncCallback(OnConnected), this);
            }
            catch (Exception exc)
            {
                if (Manager.Instance.OnConnectionError != null)
                {
                    Manager.Instance.OnConnectionError(this, exc);
                }
                else
                {
                    Manager.Instance.Log(LogLevel.LL_WARNING, "connection connect exception: " + exc);
                }
            }
            return true;
        }

        /// <summary>
        /// Starts the receive chain by asking for a 2-byte header into the static buffer. Returns
        /// false when there is no connected socket and true otherwise, including when already
        /// started or when the first read throws, which is reported through OnConnectionError or
        /// the log.
        /// </summary>
        public bool Start()
        {
            if (socket == null || !socket.Connected)
            {
                return false;
            }

            if (staticReceiveBuffer != null)
            {
                return true;
            }
            // Both fields point to the same array until a big body temporarily swaps
            // receiveBuffer.
            receiveBuffer = staticReceiveBuffer = new byte[PacketBodySize];
            try
            {
                totalRecvingBytes = lefeRecvingBytes = PacketHeaderSize;
                socket.BeginReceive(receiveBuffer, 0, lefeRecvingBytes, SocketFlags.None, new AsyncCallback(OnReceiveHeader), this);
                Manager.Instance.Log(LogLevel.LL_DEBUG, "connection need read header size " + lefeRecvingBytes);
            }
            catch (Exception exc)
            {
                if (Manager.Instance.OnConnectionError != null)
                {
                    Manager.Instance.OnConnectionError(this, exc);
                }
                else
                {
                    Manager.Instance.Log(LogLevel.LL_WARNING, "connection [" + this + "] start receive header exception: " + exc);
                }
            }
            return true;
        }

        /// <summary>
        /// Always returns true; the message is either serialized and started now or queued until
        /// the in-flight frame is done. Holding sending_locker makes the check of leftSendingBytes
        /// and the start of a send one step relative to OnSendMessage, so two frames never use
        /// sendBuffer at once.
        /// </summary>
        public bool Send(object message)
        {
            if (sendQueue == null)
            {
                sendQueue = new Queue();
            }
            lock (sending_locker)
            {
                //如果还有未发送完的数据，则放入队列等待
                if (leftSendingBytes > 0)
                {
                    sendQueue.Enqueue(message);
                }
                else
                {
                    _Send(message);
                }
            }
            return true;
        }
        /// <summary>
        /// Builds one small frame in sendBuffer and begins sending it; both callers hold
        /// sending_locker. It does nothing while a frame is in flight, or when Manager has no
        /// GetPacketTypeName, in which case the message is dropped and leftSendingBytes stays zero.
        /// There is no big-frame path here, so a body must fit within PacketBodySize bytes.
        /// </summary>
        private void _Send(object message)
        {
            if (leftSendingBytes > 0)
            {//继续发送
                return;
            }

            if (sendBuffer == null)
            {
                sendBuffer = new byte[PacketBodySize + PacketHeaderSize];
            }

            //获取消息的编号
            if (Manager.Instance.GetPacketTypeName != null)
            {
                string fullName = Manager.Instance.GetPacketTypeName(message.GetType());
                // The length byte is the name's character count cast to byte, and that many
                // characters are encoded right after it.
                byte nameSize = (byte)fullName.Length;

                sendBuffer[PacketHeaderSize] = nameSize;
                Encoding.UTF8.GetBytes(fullName, 0, nameSize, sendBuffer, PacketHeaderSize + 1);

                ushort writeSize = 0;   //写字符串后的长度
                // The stream covers only the bytes after the name within PacketBodySize and cannot
                // grow, so serializing a larger message throws; that exception is outside the try
                // below and reaches Send's caller, or OnSendMessage's catch.
                using (MemoryStream stream = new MemoryStream(sendBuffer, PacketHeaderSize + 1 + nameSize, PacketBodySize - 1 - nameSize))
                {//用protobuf将数据流化
                    Serializer.Serialize(stream, message);
                    // Example: a 7-character name and a 20-byte payload give 1 + 7 + 20 = 28, the
                    // body length written into the header.
                    writeSize = (ushort)(1 + nameSize + stream.Position);  //记录流化后的总长度，并写入包头
                }
                {
                    // BitConverter writes the ushort in the machine's byte order, and
                    // OnReceiveHeader reads it back with ToUInt16 the same way.
                    byte[] headerTemp = BitConverter.GetBytes(writeSize);
                    headerTemp.CopyTo(sendBuffer, 0);

                    try
                    {
                        // With the 28-byte body above, 2 + 28 = 30 bytes are sent, starting at
                        // offset 0.
                        totalSendingBytes = leftSendingBytes = PacketHeaderSize + writeSize;
                        socket.BeginSend(sendBuffer, 0, leftSendingBytes, SocketFlags.None, new AsyncCallback(OnSendMessage), this);
                        Manager.Instance.Log(LogLevel.LL_DEBUG, "connection need send size " + leftSendingBytes);
                    }
                    catch (Exception exc)
                    {
                        if (Manager.Instance.OnConnectionError != null)
                        {
                            Manager.Instance.OnConnectionError(this, exc);
                        }
                        else
                        {
                            Manager.Instance.Log(LogLevel.LL_WARNING, "connection [" + this + "] start send message exception: " + exc);
                        }
                    }
                }
            }
        }

        #region Receiver
        /// <summary>
        /// Completes the connect, replaces the timeouts, and calls Start before the OnConnected
        /// handler runs, so the first header read is already requested when the handler reacts. A
        /// failed connect throws from EndConnect and goes to OnConnectionError or the log.
        /// </summary>
        private void OnConnected(IAsyncResult ar)
        {
            try
            {
                socket.EndConnect(ar);
                socket.SendTimeout = 3000;
                socket.ReceiveTimeout = 5000;
                Start();
                if (Manager.Instance.OnConnected != null)
                {
                    Manager.Instance.OnConnected(this);
                }
                else
                {
                    Manager.Instance.Log(LogLevel.LL_INFO, "connection connect from " + socket.LocalEndPoint + " to " + socket.RemoteEndPoint);
                }
            }
            catch (ObjectDisposedException)
            {
                Manager.Instance.Log(LogLevel.LL_MESSAGE, "connection closed");
            }
            catch (Exception exc)
            {
                if (Manager.Instance.OnConnectionError != null)
                {
                    Manager.Instance.OnConnectionError(this, exc);
                }
                else
                {
                    Manager.Instance.Log(LogLevel.LL_WARNING, "connection [" + this + "] connect exception: " + exc);
                }
            }
        }
        /// <summary>
        /// Completes a read of the 2-byte small header, re-issuing reads until both bytes are in,
        /// then picks the next step from its value: zero leads to the 4-byte big header, 1 to 32767
        /// to a small body of that length, and 32768 or more to an error and disconnect.
        /// </summary>
        private void OnReceiveHeader(IAsyncResult ar)
        {
            try
            {
                int recvLength = socket.EndReceive(ar);

                // Zero bytes means the peer closed its side; the chain stops here without another
                // read and without closing the socket.
                if (recvLength < 1)
                {//ar.IsCompleted不会显示异常
                    if (Manager.Instance.OnDisconnect != null)
                    {
                        Manager.Instance.OnDisconnect(this);
                    }
                    else
                    {
                        Manager.Instance.Log(LogLevel.LL_MESSAGE, "connection [" + this + "] disconnect from " + socket.RemoteEndPoint);
                    }
                    return;
                }
                else
                {
                    Manager.Instance.Log(LogLevel.LL_DEBUG, "connection read header size " + recvLength);
                }

                // Example: after 1 of 2 header bytes arrives, lefeRecvingBytes is 1 and the next
                // read targets offset 2 - 1 = 1.
                lefeRecvingBytes -= recvLength;
                if (lefeRecvingBytes > 0)
                {//没有接收到指定长度的数据
                    socket.BeginReceive(receiveBuffer, totalRecvingBytes - lefeRecvingBytes, lefeRecvingBytes, SocketFlags.None, new AsyncCallback(OnReceiveHeader), this);
                    Manager.Instance.Log(LogLevel.LL_DEBUG, "connection need read header size " + lefeRecvingBytes);
                    return;
                }
                // A negative count is reported with a null exception and reading stops without a
                // disconnect, so OnConnectionError handlers must accept a null exception.
                if (lefeRecvingBytes < 0)
                {
                    Manager.Instance.Log(LogLevel.LL_ERROR, "connection read left header byte more then need " + lefeRecvingBytes);
                    if (Manager.Instance.OnConnectionError != null)
                    {
                        Manager.Instance.OnConnectionError(this, null);
                    }
                    return;
                }

                UInt16 dataSize = BitConverter.ToUInt16(receiveBuffer, 0);
                if (dataSize == 0)
                {//需要读取大包
                    // The big length is read into the start of receiveBuffer, which at this point
                    // is still staticReceiveBuffer.
                    totalRecvingBytes = lefeRecvingBytes = PacketBigHeaderSize;
                    socket.BeginReceive(receiveBuffer, 0, lefeRecvingBytes, SocketFlags.None, new AsyncCallback(OnReceiveBigHeader), this);
                    Manager.Instance.Log(LogLevel.LL_DEBUG, "connection need read big header");
                }
                else if (dataSize >= PacketBodySize)
                {
                    // A body this long would not fit in staticReceiveBuffer, so the connection is
                    // dropped after reporting with a null exception.
                    if (Manager.Instance.OnConnectionError != null)
                    {
                        Manager.Instance.OnConnectionError(this, null);
                    }
                    else
                    {
                        Manager.Instance.Log(LogLevel.LL_WARNING, "connection [" + this + "] read packet body size " + dataSize);
                    }
                    Disconnect(0);
                    return;
                }
                else
                {
                    //读取指定长度的包体
                    totalRecvingBytes = lefeRecvingBytes = dataSize;
                    // The body overwrites the header bytes at offset 0, which are no longer needed
                    // once dataSize is taken.
                    socket.BeginReceive(receiveBuffer, 0, lefeRecvingBytes, SocketFlags.None, new AsyncCallback(OnReceiveBody), this);
                    Manager.Instance.Log(LogLevel.LL_DEBUG, "connection need read body size " + lefeRecvingBytes);
                }
            }
            catch (ObjectDisposedException)
            {
                Manager.Instance.Log(LogLevel.LL_MESSAGE, "connection closed");
            }
            catch (Exception exc)
            {
                if (Manager.Instance.OnConnectionError != null)
                {
                    Manager.Instance.OnConnectionError(this, exc);
                }
                else
                {
                    Manager.Instance.Log(LogLevel.LL_WARNING, "connection [" + this + "] end receive header exception: " + exc);
                }
            }
        }
        /// <summary>
        /// Completes the small-body read, then splits the body into name-length byte, UTF-8 type
        /// name and protobuf payload, deserializes the payload as the type Manager maps the name
        /// to, and hands the message to Manager.AddMessage before asking for the next header. When
        /// GetPacketType is not set the body is skipped but reading goes on.
        /// </summary>
        private void OnReceiveBody(IAsyncResult ar)
        {
            try
            {
                int recvLength = socket.EndReceive(ar);

                if (recvLength < 1)
                {//ar.IsCompleted不会显示异常
                    if (Manager.Instance.OnDisconnect != null)
                    {
                        Manager.Instance.OnDisconnect(this);
                    }
                    else
                    {
                        Manager.Instance.Log(LogLevel.LL_MESSAGE, "connection [" + this + "] disconnect from " + socket.RemoteEndPoint);
                    }
                    return;
                }
                else
                {
                    Manager.Instance.Log(LogLevel.LL_DEBUG, "connection read body size " + recvLength);
                }

                lefeRecvingBytes -= recvLength;
                if (lefeRecvingBytes > 0)
                {//没有接收到指定长度的数据
                    socket.BeginReceive(receiveBuffer, totalRecvingBytes - lefeRecvingBytes, lefeRecvingBytes, SocketFlags.None, new AsyncCallback(OnReceiveBody), this);
                    Manager.Instance.Log(LogLevel.LL_DEBUG, "connection need read body size " + lefeRecvingBytes);
                    return;
                }
                if (lefeRecvingBytes < 0)
                {
                    Manager.Instance.Log(LogLevel.LL_ERROR, "connection read left body byte more then need " + lefeRecvingBytes);
                    if (Manager.Instance.OnConnectionError != null)
                    {
                        Manager.Instance.OnConnectionError(this, null);
                    }
                    return;
                }

                //开始反序列化
                if (Manager.Instance.GetPacketType != null)
                {
                    byte nameSize = receiveBuffer[0];
                    // The name must not run past the body; an 8-byte body allows a name length of
                    // at most 7, since 1 + 7 = 8 is not greater than 8.
                    if (1 + nameSize > totalRecvingBytes)
                    {
                        if (Manager.Instance.OnConnectionError != null)
                        {
                            Manager.Instance.OnConnectionError(this, null);
                        }
                        else
                        {
                            Manager.Instance.Log(LogLevel.LL_WARNING, "connection [" + this + "] read packet name size " + nameSize + " in body size " + totalRecvingBytes);
                        }
                        Disconnect(0);
                        return;
                    }
                    string fullName = Encoding.UTF8.GetString(receiveBuffer, 1, nameSize);
                    Type type = Manager.Instance.GetPacketType(fullName);
                    object message = null;
                    // Example: a 28-byte body with name length 7 gives a payload stream at offset
                    // 8 of 28 - 7 - 1 = 20 bytes; passing null as the existing value makes
                    // protobuf create a new instance of type.
                    using (MemoryStream stream = new MemoryStream(receiveBuffer, 1 + nameSize, totalRecvingBytes - nameSize - 1))
                    {
                        message = RuntimeTypeModel.Default.Deserialize(stream, null, type);
                    }
                    Manager.Instance.AddMessage(this, message);
                }

                //读取头部
                totalRecvingBytes = lefeRecvingBytes = PacketHeaderSize;
                // Restarting at the header keeps exactly one read requested per connection.
                socket.BeginReceive(receiveBuffer, 0, lefeRecvingBytes, SocketFlags.None, new AsyncCallback(OnReceiveHeader), this);
                Manager.Instance.Log(LogLevel.LL_DEBUG, "connection need read header size " + lefeRecvingBytes);
            }
            catch (ObjectDisposedException)
            {
                Manager.Instance.Log(LogLevel.LL_MESSAGE, "connection closed");
            }
            catch (Exception exc)
            {
                if (Manager.Instance.OnConnectionError != null)
                {
                    Manager.Instance.OnConnectionError(this, exc);
                }
                else
                {
                    Manager.Instance.Log(LogLevel.LL_WARNING, "connection [" + this + "] end receive body exception: " + exc);
                }
            }
        }
        /// <summary>
        /// Reads the 4-byte length that follows a zero small header, resuming partial reads like
        /// the small header does, and for a valid length allocates an array of exactly that size
        /// and starts reading the big body into it.
        /// </summary>
        private void OnReceiveBigHeader(IAsyncResult ar)
        {
            try
            {
                int recvLength = socket.EndReceive(ar);

                if (recvLength < 1)
                {//ar.IsCompleted不会显示异常
                    if (Manager.Instance.OnDisconnect != null)
                    {
                        Manager.Instance.OnDisconnect(this);
                    }
                    else
                    {
                        Manager.Instance.Log(LogLevel.LL_MESSAGE, "connection [" + this + "] disconnect from " + socket.RemoteEndPoint);
                    }
                    return;
                }
                else
                {
                    Manager.Instance.Log(LogLevel.LL_DEBUG, "connection read big header size " + recvLength);
                }

                lefeRecvingBytes -= recvLength;
                if (lefeRecvingBytes > 0)
                {//没有接收到指定长度的数据
                    socket.BeginReceive(receiveBuffer, totalRecvingBytes - lefeRecvingBytes, lefeRecvingBytes, SocketFlags.None, new AsyncCallback(OnReceiveBigHeader), this);
                    Manager.Instance.Log(LogLevel.LL_DEBUG, "connection need read big header size " + lefeRecvingBytes);
                    return;
                }
                if (lefeRecvingBytes < 0)
                {
                    Manager.Instance.Log(LogLevel.LL_ERROR, "connection read left big header byte more then need " + lefeRecvingBytes);
                    if (Manager.Instance.OnConnectionError != null)
                    {
                        Manager.Instance.OnConnectionError(this, null);
                    }
                    return;
                }

                // The uint32 is cast to int before the range check below.
                int dataSize = (int)BitConverter.ToUInt32(receiveBuffer, 0);
                if (dataSize == 0 || dataSize >= PacketBigBodySize)
                {
                    if (Manager.Instance.OnConnectionError != null)
                    {
                        Manager.Instance.OnConnectionError(this, null);
                    }
                    else
                    {
                        Manager.Instance.Log(LogLevel.LL_WARNING, "connection [" + this + "] read packet big body size " + dataSize);
                    }
                    Disconnect(0);
                    return;
                }
                else
                {//读取大包
                    Manager.Instance.Log(LogLevel.LL_WARNING, "connection read big packet size of " + dataSize);
                    // A new array per big packet leaves staticReceiveBuffer intact for later small
                    // frames; OnReceiveBigBody swaps it back.
                    receiveBuffer = new byte[dataSize];
                    totalRecvingBytes = lefeRecvingBytes = dataSize;
                    socket.BeginReceive(receiveBuffer, 0, lefeRecvingBytes, SocketFlags.None, new AsyncCallback(OnReceiveBigBody), this);
                    Manager.Instance.Log(LogLevel.LL_DEBUG, "connection need read big body size " + lefeRecvingBytes);
                }
            }
            catch (ObjectDisposedException)
            {
                Manager.Instance.Log(LogLevel.LL_MESSAGE, "connection closed");
            }
            catch (Exception exc)
            {
                if (Manager.Instance.OnConnectionError != null)
                {
                    Manager.Instance.OnConnectionError(this, exc);
                }
                else
                {
                    Manager.Instance.Log(LogLevel.LL_WARNING, "connection [" + this + "] end receive big header exception: " + exc);
                }
            }
        }
        /// <summary>
        /// Works like OnReceiveBody but over the per-packet array; after the message is handed over
        /// or the body skipped, receiveBuffer is pointed back at staticReceiveBuffer before the
        /// next header read.
        /// </summary>
        private void OnReceiveBigBody(IAsyncResult ar)
        {
            try
            {
                int recvLength = socket.EndReceive(ar);

                if (recvLength < 1)
                {//ar.IsCompleted不会显示异常
                    if (Manager.Instance.OnDisconnect != null)
                    {
                        Manager.Instance.OnDisconnect(this);
                    }
                    else
                    {
                        Manager.Instance.Log(LogLevel.LL_MESSAGE, "connection [" + this + "] disconnect from " + socket.RemoteEndPoint);
                    }
                    return;
                }
                else
                {
                    Manager.Instance.Log(LogLevel.LL_DEBUG, "connection read big body size " + recvLength);
                }

                lefeRecvingBytes -= recvLength;
                if (lefeRecvingBytes > 0)
                {//没有接收到指定长度的数据
                    socket.BeginReceive(receiveBuffer, totalRecvingBytes - lefeRecvingBytes, lefeRecvingBytes, SocketFlags.None, new AsyncCallback(OnReceiveBigBody), this);
                    Manager.Instance.Log(LogLevel.LL_DEBUG, "connection need read big body size " + lefeRecvingBytes);
                    return;
                }
                if (lefeRecvingBytes < 0)
                {
                    Manager.Instance.Log(LogLevel.LL_ERROR, "connection read left big body byte more then need " + lefeRecvingBytes);
                    if (Manager.Instance.OnConnectionError != null)
                    {
                        Manager.Instance.OnConnectionError(this, null);
                    }
                    return;
                }

                //开始反序列化
                if (Manager.Instance.GetPacketType != null)
                {
                    byte nameSize = receiveBuffer[0];
                    if (1 + nameSize > totalRecvingBytes)
                    {
                        // Restored on this error path too, so the big packet's array is not kept
                        // as the read buffer.
                        receiveBuffer = staticReceiveBuffer;
                        if (Manager.Instance.OnConnectionError != null)
                        {
                            Manager.Instance.OnConnectionError(this, null);
                        }
                        else
                        {
                            Manager.Instance.Log(LogLevel.LL_WARNING, "connection [" + this + "] read packet name size " + nameSize + " in big body size " + totalRecvingBytes);
                        }
                        Disconnect(0);
                        return;
                    }
                    string fullName = Encoding.UTF8.GetString(receiveBuffer, 1, nameSize);
                    Type type = Manager.Instance.GetPacketType(fullName);
                    object message = null;
                    using (MemoryStream stream = new MemoryStream(receiveBuffer, 1 + nameSize, totalRecvingBytes - nameSize - 1))
                    {
                        message = RuntimeTypeModel.Default.Deserialize(stream, null, type);
                    }
                    Manager.Instance.AddMessage(this, message);
                }
                
                //读取头部
                receiveBuffer = staticReceiveBuffer;
                // receiveBuffer must be the static array again here, because a big packet's array
                // may be shorter than a later small body, which is read into receiveBuffer without
                // a length check; a 10-byte big body followed by a 100-byte small body would
                // otherwise not fit.
                totalRecvingBytes = lefeRecvingBytes = PacketHeaderSize;
                socket.BeginReceive(receiveBuffer, 0, lefeRecvingBytes, SocketFlags.None, new AsyncCallback(OnReceiveHeader), this);
                Manager.Instance.Log(LogLevel.LL_DEBUG, "connection need read header size " + lefeRecvingBytes);
            }
            catch (ObjectDisposedException)
            {
                Manager.Instance.Log(LogLevel.LL_MESSAGE, "connection closed");
            }
            catch (Exception exc)
            {
                if (Manager.Instance.OnConnectionError != null)
                {
                    Manager.Instance.OnConnectionError(this, exc);
                }
                else
                {
                    Manager.Instance.Log(LogLevel.LL_WARNING, "connection [" + this + "] end receive big body exception: " + exc);
                }
            }
        }
        #endregion

        #region Sender
        /// <summary>
        /// Completes one send call and, under sending_locker, subtracts the bytes written: when the
        /// frame is finished the next queued message is serialized and sent, and when only part
        /// went out the rest is sent from the offset reached.
        /// </summary>
        private void OnSendMessage(IAsyncResult ar)
        {
            try
            {
                int sendLength = socket.EndSend(ar);
                if (sendLength < 0)
                {
                    if (Manager.Instance.OnDisconnect != null)
                    {
                        Manager.Instance.OnDisconnect(this);
                    }
                    else
                    {
                        Manager.Instance.Log(LogLevel.LL_MESSAGE, "connection [" + this + "] disconnect from " + socket.RemoteEndPoint);
                    }
                    return;
                }
                Manager.Instance.Log(LogLevel.LL_DEBUG, "connection send size " + sendLength);

                lock (sending_locker)
                {
                    leftSendingBytes -= sendLength;

                    // With nothing queued the connection goes idle, and the next Send finds
                    // leftSendingBytes at zero and sends at once.
                    if (leftSendingBytes == 0)
                    {//发送完整个数据
                        totalSendingBytes = 0;
                        // sendQueue is non-null here because Send creates it before any frame can
                        // be started.
                        if (sendQueue.Count > 0)
                        {
                            _Send(sendQueue.Dequeue());
                        }
                    }
                    else if (leftSendingBytes > 0)
                    {
                        // Example: 30 bytes total and 12 written leave 18, so the next send starts
                        // at offset 30 - 18 = 12.
                        socket.BeginSend(sendBuffer, totalSendingBytes - leftSendingBytes, leftSendingBytes, SocketFlags.None, new AsyncCallback(OnSendMessage), this);
                        Manager.Instance.Log(LogLevel.LL_DEBUG, "connection need send size " + (totalSendingBytes - leftSendingBytes));
                    }
                    else
                    {
                        // A negative remainder is only logged; no further send is started from
                        // this callback.
                        Manager.Instance.Log(LogLevel.LL_ERROR, "connection [" + this + "] send byte more then left bytes " + leftSendingBytes + ", send bytes " + sendLength);
                        return;
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                Manager.Instance.Log(LogLevel.LL_MESSAGE, "connection closed");
            }
            catch (Exception exc)
            {
                if (Manager.Instance.OnConnectionError != null)
                {
                    Manager.Instance.OnConnectionError(this, exc);
                }
                else
                {                    
                    Manager.Instance.Log(LogLevel.LL_WARNING, "connection [" + this + "] end send message exceptione " + exc);
                }
            }
        }
        #endregion
    }
}
