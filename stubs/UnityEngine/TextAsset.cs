// Stand-in for the Unity engine (UnityEngine.TextAsset): a data file from Resources, as text and bytes.
using System;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private string m_Text;
		private byte[] m_Bytes;

		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			m_Text = text ?? "";
			m_Bytes = Encoding.UTF8.GetBytes(m_Text);
		}

		internal TextAsset(byte[] bytes)
		{
			m_Bytes = bytes;
			m_Text = Encoding.UTF8.GetString(bytes);
			if (m_Text.Length > 0 && m_Text[0] == '\uFEFF')
			{
				m_Text = m_Text.Substring(1);
			}
		}

		public string text
		{
			get { return m_Text; }
		}

		public byte[] bytes
		{
			get { return m_Bytes; }
		}

		public override string ToString()
		{
			return m_Text;
		}
	}
}
