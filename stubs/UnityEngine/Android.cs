// Stand-in for Unity's Android Java bridge (AndroidJavaObject, AndroidJavaClass, JavaVM): calls go to registered Java-class stand-ins.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		// Registry: AndroidJavaClass.Register("java.class.Name", (method, args) => result) answers every call on that class
		// (static or not, Get/Set included: method is the Java method or field name, set calls get "set:" + field, args then holds the value).
		static readonly Dictionary<string, Func<string, object[], object>> handlers = new Dictionary<string, Func<string, object[], object>>();
		public static void Register(string className, Func<string, object[], object> handler) { handlers[className] = handler; }
		public static void Unregister(string className) { handlers.Remove(className); }

		protected readonly string className;
		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			if (!(this is AndroidJavaClass)) Dispatch("<init>", args);
		}

		object Dispatch(string method, object[] args)
		{
			Func<string, object[], object> handler;
			return handlers.TryGetValue(className, out handler) ? handler(method, args ?? new object[0]) : null;
		}
		T As<T>(object result) { return result is T ? (T)result : default(T); }

		public void Call(string methodName, params object[] args) { Dispatch(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return As<T>(Dispatch(methodName, args)); }
		public void CallStatic(string methodName, params object[] args) { Dispatch(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return As<T>(Dispatch(methodName, args)); }
		public T Get<T>(string fieldName) { return As<T>(Dispatch(fieldName, new object[0])); }
		public void Set<T>(string fieldName, T value) { Dispatch("set:" + fieldName, new object[] { value }); }
		public T GetStatic<T>(string fieldName) { return As<T>(Dispatch(fieldName, new object[0])); }
		public void SetStatic<T>(string fieldName, T value) { Dispatch("set:" + fieldName, new object[] { value }); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class JavaVM
	{
		public static int AttachCurrentThread() { return 0; }
		public static int DetachCurrentThread() { return 0; }
	}
}
