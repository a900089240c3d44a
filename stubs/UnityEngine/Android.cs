// Stand-in for Unity's Java bridge: there is no Android runtime here, so a Java class cannot be reached (as in the editor).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { throw new InvalidOperationException("JNI: no Java runtime for " + className); }
		public T Call<T>(string methodName, params object[] args) { throw new InvalidOperationException("JNI: no Java runtime"); }
		public T GetStatic<T>(string fieldName) { throw new InvalidOperationException("JNI: no Java runtime"); }
		public T CallStatic<T>(string methodName, params object[] args) { throw new InvalidOperationException("JNI: no Java runtime"); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
