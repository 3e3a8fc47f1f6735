using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

namespace RemoteHierarchy {
	/// <summary>
	/// Debug server for the scene hierarchy. It listens on every address of the device, so a tool
	/// on another device reaches it at one of the addresses RemoteHierarchySettings logs. A client
	/// sends a request as a message and gets the hierarchy JSON built by
	/// RemoteHierarchySettings.HierarchyJSON() back as a message; a connection may ask again and
	/// again. A message is a 4-byte big-endian length
	/// followed by that many bytes (UTF-8 for the answer; the request's content is not read).
	/// Clients are served on the main thread, from a hidden object's Update, because the hierarchy
	/// may only be read there.
	/// </summary>
	public static class RemoteHierarchyServer {
		static readonly Dictionary<TcpListener, List<ClientContext>> servers = new Dictionary<TcpListener, List<ClientContext>>();
		static RemoteHierarchyServerPump pump;
		static RemoteHierarchySettings hierarchySource;

		/// <summary>
		/// Starts listening on every address at the port. Returns the listener to give to Stop, or
		/// null when the port cannot be opened (the app goes on without the tool).
		/// </summary>
		public static TcpListener Start(int port) {
			TcpListener listener = new TcpListener(IPAddress.Any, port);
			try {
				listener.Start();
			} catch (SocketException ex) {
				Debug.LogWarningFormat("RemoteHierarchyServer: Could not listen on port {0}: {1}", port, ex.Message);
				return null;
			}

			servers.Add(listener, new List<ClientContext>());
			if (pump == null) {
				GameObject pumpObject = new GameObject("RemoteHierarchyServer");
				pumpObject.hideFlags = HideFlags.HideAndDontSave;
				UnityEngine.Object.DontDestroyOnLoad(pumpObject);
				pump = pumpObject.AddComponent<RemoteHierarchyServerPump>();
			}

			Debug.LogFormat("RemoteHierarchyServer: Listening on {0}", listener.LocalEndpoint);
			return listener;
		}

		/// <summary>
		/// Closes the listener's clients and stops it. Null or an already stopped listener is
		/// ignored.
		/// </summary>
		public static void Stop(TcpListener listener) {
			if (listener == null) {
				return;
			}

			List<ClientContext> clients;
			if (servers.TryGetValue(listener, out clients)) {
				foreach (ClientContext context in clients) {
					Close(context);
				}
				servers.Remove(listener);
			}
			listener.Stop();

			if (servers.Count == 0 && pump != null) {
				UnityEngine.Object.Destroy(pump.gameObject);
				pump = null;
			}
		}

		/// <summary>
		/// Accepts waiting clients and answers their complete requests. Called once a frame.
		/// </summary>
		internal static void Poll() {
			foreach (KeyValuePair<TcpListener, List<ClientContext>> server in new List<KeyValuePair<TcpListener, List<ClientContext>>>(servers)) {
				TcpListener listener = server.Key;
				List<ClientContext> clients = server.Value;

				try {
					while (listener.Pending()) {
						TcpClient client = listener.AcceptTcpClient();
						client.NoDelay = true;
						clients.Add(new ClientContext { Client = client, Stream = client.GetStream() });
					}
				} catch (Exception ex) {
					Debug.LogWarningFormat("RemoteHierarchyServer: Accepting a client failed: {0}", ex.Message);
				}

				for (int i = clients.Count - 1; i >= 0; i--) {
					bool keep;
					try {
						keep = Serve(clients[i]);
					} catch (Exception ex) {
						Debug.LogWarningFormat("RemoteHierarchyServer: Client dropped: {0}", ex.Message);
						keep = false;
					}

					if (!keep) {
						Close(clients[i]);
						clients.RemoveAt(i);
					}
				}
			}
		}

		// Reads what the client has sent without waiting and answers each complete request.
		// Returns false when the client is gone or misbehaves.
		static bool Serve(ClientContext context) {
			Socket socket = context.Client.Client;
			if (socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0) {
				// Readable with nothing to read: the client closed the connection.
				return false;
			}

			while (socket.Available > 0) {
				int read = context.Stream.Read(context.Buffer, 0, Math.Min(context.Buffer.Length, socket.Available));
				if (read <= 0) {
					return false;
				}
				context.Message.Write(context.Buffer, 0, read);
			}

			while (context.Message.Length >= 4) {
				byte[] received = context.Message.ToArray();
				int length = (received[0] << 24) | (received[1] << 16) | (received[2] << 8) | received[3];
				if (received.Length < 4 + length) {
					break;
				}

				// Keep what follows the request for the next one.
				context.Message = new MemoryStream();
				context.Message.Write(received, 4 + length, received.Length - 4 - length);

				Answer(context.Stream, HierarchySource().HierarchyJSON());
			}

			return true;
		}

		static void Answer(Stream stream, string json) {
			byte[] body = Encoding.UTF8.GetBytes(json);
			byte[] header = new byte[] {
				(byte)(body.Length >> 24),
				(byte)(body.Length >> 16),
				(byte)(body.Length >> 8),
				(byte)body.Length
			};
			stream.Write(header, 0, header.Length);
			stream.Write(body, 0, body.Length);
			stream.Flush();
		}

		// The start call does not say which settings asked for it; the hierarchy JSON does not
		// depend on them, so a private instance builds it.
		static RemoteHierarchySettings HierarchySource() {
			if (hierarchySource == null) {
				hierarchySource = ScriptableObject.CreateInstance<RemoteHierarchySettings>();
				hierarchySource.hideFlags = HideFlags.HideAndDontSave;
			}
			return hierarchySource;
		}

		static void Close(ClientContext context) {
			try {
				if (context.Stream != null) {
					context.Stream.Close();
				}
				context.Client.Close();
			} catch (Exception) {
				// Already closed.
			}
		}
	}
}
