using System.IO;
using System.Net.Sockets;
using System;
using UnityEngine;

namespace RemoteHierarchy {
	/// <summary>
	/// Represents the context of a client connection
	/// </summary>
	class ClientContext
	{
		/// <summary>
		/// Holds one connection's client, stream, 4-byte buffer and growable message buffer.
		/// </summary>
		public TcpClient Client;
		public Stream Stream;
		public byte[] Buffer = new byte[4];
		public MemoryStream Message = new MemoryStream();
	}
}
