// Stand-in for the Unity engine (UnityEngine.Component/Behaviour/MonoBehaviour): components on a GameObject, enabled state, Invoke and coroutines run by the EngineHost frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken;
		internal bool m_Started;
		internal long m_AwakeOrder;
		internal bool m_EnableSent;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject != null ? m_GameObject.transform : null; }
		}

		public override string name
		{
			get { return m_GameObject != null ? m_GameObject.name : base.name; }
			set
			{
				if (m_GameObject != null)
				{
					m_GameObject.name = value;
				}
				else
				{
					base.name = value;
				}
			}
		}

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		// Called on the copy after Instantiate copied the fields (engine types with inner state override it).
		internal virtual void AfterClone(Component original)
		{
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return m_GameObject.GetComponent(type);
		}

		public Component GetComponent(string type)
		{
			return m_GameObject.GetComponent(type);
		}

		public T GetComponentInChildren<T>()
		{
			return m_GameObject.GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return m_GameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_GameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return m_GameObject.GetComponentInParent<T>();
		}

		public T[] GetComponents<T>()
		{
			return m_GameObject.GetComponents<T>();
		}

		public void SendMessage(string methodName)
		{
			m_GameObject.SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			m_GameObject.SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			m_GameObject.SendMessage(methodName, value, options);
		}

		/// <summary>
		/// A tag that is not defined just gives false here, while Unity also logs an error for it.
		/// </summary>
		public bool CompareTag(string tag)
		{
			return m_GameObject.tag == tag;
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				if (m_Destroyed || m_GameObject == null || !m_Awoken || !m_GameObject.activeInHierarchy)
				{
					return;
				}
				if (value)
				{
					EngineHost.SendEnable(this);
				}
				else
				{
					EngineHost.SendDisable(this);
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time)
		{
			EngineHost.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			EngineHost.CancelInvokes(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			EngineHost.CancelInvokes(this, methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return EngineHost.IsInvoking(this, methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineHost.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = EngineHost.CallForRoutine(this, methodName, value);
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return EngineHost.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			EngineHost.StopCoroutines(this, methodName, null, null);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			EngineHost.StopCoroutines(this, null, routine, null);
		}

		public void StopCoroutine(Coroutine routine)
		{
			EngineHost.StopCoroutines(this, null, null, routine);
		}

		public void StopAllCoroutines()
		{
			EngineHost.StopCoroutines(this, null, null, null);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
