// Stand-in for the Muneris SDK's C# core (Muneris Unity plug-in): callbacks, the native message queue, device id, opt-out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;

// Base of every Muneris callback.
public interface IMunerisCallback
{
}

namespace Muneris
{
	public static class Muneris
	{
		static readonly List<IMunerisCallback> callbacks = new List<IMunerisCallback>();
		static readonly List<IApiHandler> apiHandlers = new List<IApiHandler>();
		// the SDK's own handlers of the messages from the native side
		static readonly IMunerisCallbackUnityMessageHandler[] handlers = { new VirtualStore.VirtualStoreUnityMessageHandler(), new TinyId.TinyIdUnityMessageHandler() };
		static List<Action> pending = new List<Action>();
		static MunerisMessenger messenger;
		static readonly MunerisInstance instance = new MunerisInstance();

		public static MunerisInstance Instance { get { return instance; } }

		public static void AddCallback(IMunerisCallback callback)
		{
			if (!callbacks.Contains(callback))
				callbacks.Add(callback);
		}

		// the names select the callback interfaces on the native side; the stand-in hands every message to every callback
		public static void AddCallback(IMunerisCallback callback, string[] names)
		{
			AddCallback(callback);
		}

		public static void RemoveCallback(IMunerisCallback callback)
		{
			callbacks.Remove(callback);
		}

		public static void RegisterApiHandler(IApiHandler handler)
		{
			apiHandlers.Add(handler);
		}

		// Muneris' server API is not reachable: the handler of the method hears of the failure.
		public static void ExecuteApi(string method, Hashtable payload)
		{
			Debug.Log("[Muneris] ExecuteApi " + method + ": not available");
			foreach (IApiHandler handler in apiHandlers.ToArray())
			{
				if (handler.GetApiMethod() == method)
				{
					IApiHandler h = handler;
					Post(() => h.HandlerFailure(payload, new ArrayList { new MunerisException("Api " + method + " not available") }));
				}
			}
		}

		// A message from the native side: the SDK's module handlers pass it to the callbacks on a later frame.
		internal static void Send(MunerisCallbackUnityMessageMethod method, Hashtable parameters)
		{
			MunerisCallbackUnityMessage message = new MunerisCallbackUnityMessage(method, parameters);
			Post(() =>
			{
				foreach (IMunerisCallback callback in callbacks.ToArray())
					foreach (IMunerisCallbackUnityMessageHandler handler in handlers)
						handler.HandleMessage(message, callback);
			});
		}

		// A module's answer: every callback of type T gets it on a later frame.
		internal static void Notify<T>(Action<T> call) where T : class
		{
			Post(() =>
			{
				foreach (IMunerisCallback callback in callbacks.ToArray())
				{
					T t = callback as T;
					if (t != null)
						call(t);
				}
			});
		}

		static void Post(Action action)
		{
			pending.Add(action);
			if (messenger == null)
			{
				GameObject go = new GameObject("MunerisMessenger");
				UnityEngine.Object.DontDestroyOnLoad(go);
				messenger = go.AddComponent<MunerisMessenger>();
			}
		}

		// Runs the messages posted before this frame; those posted meanwhile wait for the next one.
		// A callback's exception does not stop the other messages; the first one is thrown at the end, as Unity reports it.
		internal static void Deliver()
		{
			List<Action> now = pending;
			pending = new List<Action>();
			Exception failed = null;
			foreach (Action action in now)
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					if (failed == null)
						failed = e;
					else
						Debug.LogException(e);
				}
			}
			if (failed != null)
				ExceptionDispatchInfo.Capture(failed).Throw();
		}
	}

	// Receives the native side's messages on the main thread, as the SDK's own GameObject does.
	public class MunerisMessenger : MonoBehaviour
	{
		void Update()
		{
			Muneris.Deliver();
		}
	}

	public class MunerisInstance
	{
		readonly OptOut optOut = new OptOut();

		public bool IsReady { get { return true; } }

		// made once per install and kept, as the device id is
		public string GetDeviceId()
		{
			string id = PlayerPrefs.GetString("MunerisDeviceId", "");
			if (id == "")
			{
				id = Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString("MunerisDeviceId", id);
			}
			return id;
		}

		// the app's cargo from Muneris' remote configuration, of which there is none
		public Hashtable GetCargo()
		{
			return new Hashtable();
		}

		public OptOut GetOptOut()
		{
			return optOut;
		}
	}

	public class OptOut
	{
		public bool UsageTracking { get; private set; }
		public bool AdTracking { get; private set; }
		public bool LocationTracking { get; private set; }

		public void SetUsageTracking(bool value) { UsageTracking = value; }
		public void SetAdTracking(bool value) { AdTracking = value; }
		public void SetLocationTracking(bool value) { LocationTracking = value; }

		public override string ToString()
		{
			return string.Format("[OptOut: UsageTracking={0}, AdTracking={1}, LocationTracking={2}]", UsageTracking, AdTracking, LocationTracking);
		}
	}

	public interface IApiHandler
	{
		string GetApiMethod();
		void HandleResponse(Hashtable apiPayload);
		void HandlerFailure(Hashtable apiPayload, ArrayList exceptions);
	}

	public class MunerisException : Exception
	{
		public MunerisException(string message) : base(message) { }
	}

	// An object that lives on the native side, known by its id.
	public class BridgedObject
	{
		public BridgedObject(string objectId)
		{
			ObjectId = objectId;
		}

		public string ObjectId { get; private set; }
	}

	public class Attachment
	{
		public Attachment(string url, string checksum, string fileName, Hashtable cargo)
		{
			Url = url;
			Checksum = checksum;
			FileName = fileName;
			Cargo = cargo;
		}

		public string Url { get; private set; }
		public string Checksum { get; private set; }
		public string FileName { get; private set; }
		public Hashtable Cargo { get; private set; }
	}

	public class Message : BridgedObject
	{
		public Message(string objectId, string source, Hashtable cargo, Attachment attachment) : base(objectId)
		{
			Source = source;
			Cargo = cargo;
			Attachment = attachment;
		}

		public string Source { get; private set; }
		public Hashtable Cargo { get; private set; }
		public Attachment Attachment { get; private set; }

		public override string ToString()
		{
			return string.Format("[Message: ObjectId={0}, Source={1}]", ObjectId, Source);
		}
	}

	public class TextMessage : Message
	{
		public TextMessage(string objectId, string source, Hashtable cargo, Attachment attachment) : base(objectId, source, cargo, attachment) { }
	}

	public interface ITextMessageCallback : IMunerisCallback
	{
		void OnTextMessageReceive(TextMessage textMessage);
	}

	public interface IUntypedMessagecallback : IMunerisCallback
	{
		void OnUntypedMessageReceive(Message message);
	}

	public interface IAppLaunchCallback : IMunerisCallback
	{
		void OnAppLaunch(long lastLaunchTime, int totalLaunches, bool newDay);
	}

	public interface IUnauthorizedAccessCallback : IMunerisCallback
	{
		void OnAccessDeny();
	}

	// Java classes, and the Java objects that the native side handed over by id.
	public class ReferenceManager
	{
		public static readonly ReferenceManager INSTANCE = new ReferenceManager();

		public AndroidJavaClass GetAndroidJavaClass(string className)
		{
			return new AndroidJavaClass(className);
		}

		// the stand-in's native side hands over no objects (it sends no product messages)
		public AndroidJavaObject GetNativeObject(string objectId)
		{
			return null;
		}
	}

	public class MunerisCallbackUnityMessage
	{
		public MunerisCallbackUnityMessage(MunerisCallbackUnityMessageMethod method, Hashtable parameters)
		{
			Method = method;
			Params = parameters;
		}

		public MunerisCallbackUnityMessageMethod Method { get; private set; }
		public Hashtable Params { get; private set; }
	}

	public enum MunerisCallbackUnityMessageMethod
	{
		OnPurchaseComplete, OnPurchaseFail, OnPurchaseCancel, OnPurchaseRestoreComplete, OnPurchaseRestoreFail,
		OnProductMessageReceive, OnProductPackagesQueryComplete, OnProductPackagesQueryFail, OnProductsQueryComplete,
		OnProductsQueryFail, OnSubscriptionCheckComplete, OnSubscriptionCheckFail, OnTinyIdCreate, OnTinyIdFind
	}

	public interface IMunerisCallbackUnityMessageHandler
	{
		void HandleMessage(MunerisCallbackUnityMessage munerisUnityMessage, IMunerisCallback munerisCallback);
	}

	// A view that the native side draws over the game (banner ads, +1 buttons); nothing is drawn headless.
	public class NativeUIView : BridgedObject
	{
		public enum UIPosition { TopLeft, TopCenter, TopRight, Center, BottomLeft, BottomCenter, BottomRight }

		public NativeUIView(string objectId) : base(objectId) { }

		public void Show(UIPosition position) { }
		public void Show(int x, int y) { }
		public void Hide() { }
		public void Remove() { }
	}
}

// The older SDK's spelling, Muneris.Unity.AppEvent.AppEvents, still used by TapJoyWrapper.
namespace Muneris.Unity
{
	public static class AppEvent
	{
		public static class AppEvents
		{
			public static void Report(string eventName)
			{
				global::Muneris.AppEvent.AppEvents.Report(eventName);
			}
		}
	}
}

namespace Wondermarket
{
	// JSONObject-style getters on the decoded native messages; a missing table gives the default.
	public static class HashtableExtensions
	{
		public static string OptString(this Hashtable table, string key, string defaultValue)
		{
			return table != null && table[key] != null ? table[key].ToString() : defaultValue;
		}

		public static Hashtable OptTable(this Hashtable table, string key, Hashtable defaultValue)
		{
			return table != null && table[key] is Hashtable ? (Hashtable)table[key] : defaultValue;
		}

		public static ArrayList OptArray(this Hashtable table, string key, ArrayList defaultValue)
		{
			return table != null && table[key] is ArrayList ? (ArrayList)table[key] : defaultValue;
		}
	}
}
