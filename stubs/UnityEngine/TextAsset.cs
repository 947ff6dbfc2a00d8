// Stand-in for UnityEngine's TextAsset (engine not available here).
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(byte[] data) { this.data = data; }
		internal TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }

		public byte[] bytes => data;
		public string text => Encoding.UTF8.GetString(data).TrimStart((char)0xFEFF);
	}
}
