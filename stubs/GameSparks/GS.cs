// Stand-in for the GameSparks client SDK (GameSparks.Core.GS, GSTypedRequest, GSTypedResponse): requests go to
// the in-process server stand-in (GameSparksServer) at Send; the answer reaches the callback on a later
// frame from the "GameSparks" object's Update, as the SDK delivers network answers on Unity's main thread.
using System;
using System.Collections.Generic;
using GameSparks.Server;
using UnityEngine;

namespace GameSparks.Core
{
	public static class GS
	{
		struct Pending
		{
			public Action Deliver;
			public bool Durable;
		}

		static GameSparksServer s_server;
		static GameSparksDispatcher s_dispatcher;
		static readonly List<Pending> s_pending = new List<Pending>();
		// Durable requests made before sign-in wait here and go out once a player is signed in.
		static readonly List<Action> s_durableQueue = new List<Action>();

		// True once the server stand-in is up; it comes up on the first use.
		public static bool Available
		{
			get
			{
				EnsureUp();
				return true;
			}
		}

		public static bool Authenticated
		{
			get
			{
				EnsureUp();
				return s_server.CurrentPlayer != null;
			}
		}

		public static int DurableQueueCount
		{
			get
			{
				EnsureUp();
				int count = s_durableQueue.Count;
				foreach (Pending pending in s_pending)
				{
					if (pending.Durable)
					{
						count++;
					}
				}
				return count;
			}
		}

		public static void Reconnect()
		{
			EnsureUp();
		}

		// A new device folder or an engine reset (which destroys the GameSparks object) starts a new app session:
		// nobody signed in, no answers pending.
		static void EnsureUp()
		{
			GameSparksServer server = GameSparksServer.Instance;
			bool dispatcherGone = s_dispatcher == null;
			if (server != s_server || dispatcherGone)
			{
				server.SignOut();
				s_server = server;
				s_pending.Clear();
				s_durableQueue.Clear();
			}
			if (dispatcherGone)
			{
				GameObject go = new GameObject("GameSparks");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_dispatcher = go.AddComponent<GameSparksDispatcher>();
			}
		}

		internal static void Send(string requestType, GSData request, bool durable, Action<GSData> deliver)
		{
			EnsureUp();
			Dictionary<string, object> data = (Dictionary<string, object>)GSData.ToPlain(request);
			if (durable && s_server.CurrentPlayer == null && !GameSparksServer.IsSignIn(requestType))
			{
				s_durableQueue.Add(() => Process(requestType, data, true, deliver));
				return;
			}
			Process(requestType, data, durable, deliver);
		}

		static void Process(string requestType, Dictionary<string, object> data, bool durable, Action<GSData> deliver)
		{
			GSData response = new GSData(s_server.Handle(requestType, data));
			Pending pending = new Pending();
			pending.Deliver = () => deliver(response);
			pending.Durable = durable;
			s_pending.Add(pending);
			if (s_server.CurrentPlayer != null && s_durableQueue.Count > 0)
			{
				List<Action> queued = new List<Action>(s_durableQueue);
				s_durableQueue.Clear();
				foreach (Action action in queued)
				{
					action();
				}
			}
		}

		internal static void DeliverPending()
		{
			List<Pending> due = new List<Pending>(s_pending);
			s_pending.Clear();
			foreach (Pending pending in due)
			{
				try
				{
					pending.Deliver();
				}
				catch (Exception e)
				{
					// As an exception in Unity's Update: logged, and the other answers still go out.
					Debug.LogException(e);
				}
			}
		}
	}

	// The SDK's scene object: delivers the server's answers to the request callbacks each frame.
	public class GameSparksDispatcher : MonoBehaviour
	{
		void Update()
		{
			GS.DeliverPending();
		}
	}

	public class GSTypedRequest<TRequest, TResponse> where TRequest : GSTypedRequest<TRequest, TResponse> where TResponse : GSTypedResponse
	{
		readonly string m_requestType;
		readonly Func<GSData, TResponse> m_makeResponse;
		readonly GSRequestData m_request = new GSRequestData();
		bool m_durable;

		protected GSTypedRequest(string requestType, Func<GSData, TResponse> makeResponse)
		{
			m_requestType = requestType;
			m_makeResponse = makeResponse;
		}

		protected TRequest Set(string key, object value)
		{
			m_request.BaseData[key] = value;
			return (TRequest)this;
		}

		public TRequest SetDurable(bool durable)
		{
			m_durable = durable;
			return (TRequest)this;
		}

		public void Send(Action<TResponse> callback)
		{
			GS.Send(m_requestType, m_request, m_durable, (data) =>
			{
				if (callback != null)
				{
					callback(m_makeResponse(data));
				}
			});
		}
	}

	public class GSTypedResponse
	{
		protected readonly GSData m_response;

		public GSTypedResponse(GSData response)
		{
			m_response = response;
		}

		public GSData BaseData
		{
			get { return m_response; }
		}

		public bool HasErrors
		{
			get { return m_response.ContainsKey("error"); }
		}

		public GSData Errors
		{
			get { return m_response.GetGSData("error"); }
		}

		public GSData ScriptData
		{
			get { return m_response.GetGSData("scriptData"); }
		}
	}
}
