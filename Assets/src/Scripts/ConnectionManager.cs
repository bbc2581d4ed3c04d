/*
 * Queues requests to the game server and sends them one at a time from a singleton component that
 * survives scene loads. Callers add ConnectionRequest objects to a buffer. Each frame Update looks
 * only at the head of that buffer: it sends it when inactive, drops it when complete, and on
 * failure either retries it after a delay or shows a popup that lets the player retry or go
 * offline. A download coroutine waits for each WWW, times out after ten seconds of game time,
 * marks the request complete or failed and calls its delegate chain. Polling reuses one stored
 * poll request, which is re-queued on a timer only when no poll is already buffered or awaiting
 * its reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using GarbeRio.Extraordinaries.Server;
using OpenMatch;

public class ConnectionManager : MonoBehaviour {
	
	// Server login constants
	private const string URL_HTTP = "http://";
	private const string URL_HTTPS = "https://";
	private const string URL_FILE = "file://";
	
	/// <summary>
	/// Filled from Config by Initialize; the URL builders read these, so they stay unset until
	/// Initialize runs.
	/// </summary>
	private bool USE_DOMAIN_NAME;
	private string SERVER_LOGIN_USERNAME;
	private string SERVER_LOGIN_PASSWORD;
	private string URL_DOMAIN;
	private string URL_IP_ADDRESS;
	
	// Server file locations
	private string URL_SERVER_PATH;
	private string URL_CARD_XML_PATH;
	
	// Xml file names on server
	private string CARD_XML_FILENAME;

	private float POLL_INTERVAL;
	private float RESEND_WAIT_FOR_SECONDS;
	
	// Singleton
	private static ConnectionManager _instance;
	
	// Buffer for sent requests
	private int requestId = 1;
	/// <summary>
	/// Pending requests in order; BufferCheck acts only on index 0, so later requests wait until
	/// the head completes and is removed.
	/// </summary>
	private List<ConnectionRequest> requestBuffer = new List<ConnectionRequest>();

	private int waitForMessage = 1;

	// Server polling
	private bool pollServer = false;
	private ConnectionRequest pollRequest = null;
	private float pollTimer = 0f;
	/// <summary>
	/// True from the moment the poll request is queued until PollReply runs; while it is set,
	/// PollCheck neither counts down nor queues another poll.
	/// </summary>
	private bool pollWaitingReply = false;

	// Authentication header
	private string authorizationHeader = null;
	
	public bool disableConnections = false;
	
	private bool popupVisible = false;
	/// <summary>
	/// Holds the one non-influence request whose failure the popup is about; while it is set, later
	/// failures at the head do not open another popup.
	/// </summary>
	private ConnectionRequest failedConnectionRequest = null;
	/// <summary>
	/// Set when a failed request is re-sent, so that the next successful Download destroys the
	/// loader object.
	/// </summary>
	private bool resending = false;
	/// <summary>
	/// Remembers that input was blocked when the error popup opened, so that choosing retry locks
	/// it again.
	/// </summary>
	private bool wasInputLocked = false;

	/// <summary>
	/// Resolved once, when the class is first initialized, not on each read.
	/// </summary>
	public static string ConnectionFailedError = Translations.GetString(1325);

	public event System.Action<int> PendingMessages = delegate { };
	public event System.Action<int> NoPendingMessages = delegate { };

	// Keeps count of the sequence of responses received from the backend server
	// after a based match. If there is a crash, the client will try to recover
	// from that crash reporting the backend the last sequence it had received
	public static int lastReceivedSequence = 0;
	
	public static int pollSequenceGenerator = int.MaxValue;
	
	/// <summary>
	/// Keeps the manager alive across scene loads so its buffer and running coroutines are not
	/// lost.
	/// </summary>
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	public static ConnectionManager Instance
	{
		get
		{
			// Lazily creates a GameObject with this component and initializes it, so any static
			// helper that reads Instance creates the manager on first use.
			if(_instance == null)
			{
				_instance = new GameObject("_ConnectionManager").AddComponent<ConnectionManager>();
				_instance.Initialize();
			}
			return _instance;
		}
	}
	
	public void Initialize(){
		Config config = Config.GetConfig();
		
		USE_DOMAIN_NAME = config.UseDomainName;
		SERVER_LOGIN_USERNAME = config.ServerUsername;
		SERVER_LOGIN_PASSWORD = config.ServerPassword;
		URL_DOMAIN = config.ServerDomain;
		URL_IP_ADDRESS = config.ServerIp;
		URL_SERVER_PATH = config.ServerApplicationPath;
		URL_CARD_XML_PATH = config.ServerCardXmlPath;
		CARD_XML_FILENAME = config.ServerCardXmlFile;
		POLL_INTERVAL = config.PollInterval;
		RESEND_WAIT_FOR_SECONDS = config.ResendWaitForSeconds;
		
		config = null;

		// Builds an HTTP Basic authorization value: the decrypted username and password are joined
		// by a colon and base64-encoded. CreateWWW attaches this value to HTTPS requests.
		authorizationHeader = "Basic " + Cryptography.EncodeBase64(Cryptography.Decrypt (SERVER_LOGIN_USERNAME) + ":" + Cryptography.Decrypt (SERVER_LOGIN_PASSWORD));
	}


	/// <summary>
	/// -1 means no session; ResetSession restores this value.
	/// </summary>
	private static int _SessionId = -1;
	public static int SessionId
	{
		get
		{
			return _SessionId;
		}
		// Setting the id also rewrites it in every buffered request, so requests queued before
		// login are sent with the new session.
		set
		{
			_SessionId = value;
			if(_instance!= null)
			{
				foreach(ConnectionRequest currentRequest in _instance.requestBuffer)
				{
					currentRequest.ChangeSessionId(value);
				}
			}
		}
	}
	
	/// <summary>
	/// Drops every buffered request, including a queued poll, and clears the session id; it checks
	/// _instance and does not create the manager.
	/// </summary>
	public static void ResetSession()
	{
		if (_instance!= null)
		{
			_instance.requestBuffer.Clear();
		}
		
		_SessionId = -1;
	}
	
	/// <summary>
	/// Clears the singleton so that Instance does not hand out a destroyed object during shutdown.
	/// </summary>
	void OnApplicationQuit()
	{
		_instance = null;
		Destroy (gameObject);
	}
	
	/// <summary>
	/// disableConnections freezes both the buffer and polling; downloads already running in
	/// coroutines keep going.
	/// </summary>
	void Update()
	{
		if(!disableConnections)
		{
			BufferCheck();
			PollCheck();
		}
	}
	
	/// <summary>
	/// These static queries go through Instance, so calling them creates the manager if it does not
	/// exist yet.
	/// </summary>
	public static bool isEmptyBuffer()
	{
		return Instance.requestBuffer.Count == 0;
	}
	
	public static int numberOfImportantMessagesStillPending()
	{
		int numCriticalMessages = 0;
		foreach(ConnectionRequest request in Instance.requestBuffer)
		{
			if(request.isCriticalMessage())
			{
				numCriticalMessages++;
			}
		}
		return numCriticalMessages;
	}
	
	public static bool areImportantMessagesStillPending()
	{
		return numberOfImportantMessagesStillPending() != 0;
	}
	
	/// <summary>
	/// Removals are collected first because removing from requestBuffer while enumerating it would
	/// throw.
	/// </summary>
	public static void purgeUnImportantMessages()
	{
		List<ConnectionRequest> unimportantMsgsToRemove = new List<ConnectionRequest>();
		foreach(ConnectionRequest request in Instance.requestBuffer)
		{
			if(!request.isCriticalMessage())
			{
				unimportantMsgsToRemove.Add(request);
			}
		}
		
		foreach(ConnectionRequest toRemove in unimportantMsgsToRemove)
		{
			Instance.requestBuffer.Remove(toRemove);
		}
	}

	/// <summary>
	/// The event fires only when AIExtensions.OkToFireEvents allows it; otherwise the notification
	/// is dropped, not delayed.
	/// </summary>
	public void NotifyPendingMessages(int number){
		if (AIExtensions.OkToFireEvents ()) {
			PendingMessages (number);
		}
	}

	public void NotifyNoPendingMessages(int number){
		if (AIExtensions.OkToFireEvents ()) {
			NoPendingMessages (number);
		}
	}

	/// <summary>
	/// Moves the head request forward one state per frame. For example, an Inactive head is sent
	/// this frame and becomes Active; once Download marks it Complete, a later frame removes it.
	/// </summary>
	void BufferCheck()
	{
		if(requestBuffer.Count == 0)
		{
			return;
		}
		
		ConnectionRequest request = requestBuffer[0];
		switch( request.Status )
		{
			case ConnectionStatus.Active:
				break;
			case ConnectionStatus.Inactive:
				SendConnectionRequest(request);
				break;
			case ConnectionStatus.Complete:
				requestBuffer.RemoveAt(0);
				break;
			case ConnectionStatus.Failed:
				// Influence requests retry on their own for as long as Reconnect returns true.
				// Once it returns false, the failure delegate runs, the request is marked Complete
				// so the next frame removes it, and the popup is shown.
				if (request.OriginalMessage is GetInfluenceMessage)
				{
					if (request.Reconnect())
					{
						StartCoroutine (ResendConnectionRequest (request, RESEND_WAIT_FOR_SECONDS));
					}
					else
					{
						Debug.Log ("Failed to deliver " + request);
						request.ConnectionFailedToDelegate();
						request.Status = ConnectionStatus.Complete;
						ShowConnectionErrorPopup();
					}
				}
				else
				{
					// Any other failed request stays at the head and blocks the queue until the
					// player answers the popup.
					if (failedConnectionRequest == null)
					{
						failedConnectionRequest = request;
						ShowConnectionErrorPopup();
					}
				}
				
				break;
			case ConnectionStatus.Waiting:
				break;
			default:
				// An unhandled status value stops processing with an exception.
				throw new System.Exception("Missing status on ConnectionRequest");
		}
	}
	
	public void RemoveRequestFromBuffer( ConnectionRequest request )
	{
		requestBuffer.Remove(request);
	}
	
	public void ClearBuffer()
	{
		requestBuffer.Clear();
	}
	
	/// <summary>
	/// The first poll after StartPoll fires at once because pollTimer starts at 0. After that, the
	/// timer reloads to POLL_INTERVAL and counts down only after the reply, so polls are spaced by
	/// the reply time plus the interval.
	/// </summary>
	void PollCheck()
	{
		if(pollServer && !pollWaitingReply)
		{
			if(pollTimer <= 0f)
			{
				pollTimer = POLL_INTERVAL;
				PollServer();
			}
			else
			{
				pollTimer -= Time.deltaTime;
			}
		}
	}
	
	/// <summary>
	/// Stamps an increasing RequestId and resets the status so BufferCheck will send the request;
	/// the reused poll request gets a new id each cycle.
	/// </summary>
	public void AddRequestToBuffer( ConnectionRequest request )
	{
		request.Status = ConnectionStatus.Inactive;
		request.RequestId = requestId;
		requestBuffer.Add(request);
		requestId++;
	}
	
	/// <summary>
	/// Puts the request ahead of the current head. An Active former head keeps downloading, but it
	/// is removed only once it is back at index 0.
	/// </summary>
	public void AddRequestAsFirstInBuffer( ConnectionRequest request )
	{
		request.Status = ConnectionStatus.Inactive;
		request.RequestId = requestId;
		requestBuffer.Insert(0,request);
		requestId++;
	}
	
	/// <summary>
	/// Marks the request Waiting so BufferCheck ignores it during the delay, then sends it again
	/// and flags the resend for Download.
	/// </summary>
	IEnumerator ResendConnectionRequest(ConnectionRequest request, float waitForSeconds)
	{
		request.Error = null;
		request.Status = ConnectionStatus.Waiting;
		yield return new WaitForSeconds(waitForSeconds);
		Debug.Log ("Resending failed message msg");
		failedConnectionRequest = null;
		resending = true;
		ConnectServer(request);
	}
	
	public void SendConnectionRequest( ConnectionRequest request )
	{
		ConnectServer(request);
	}
	
	public void SendRequest(DelegateWWW callback, Protocol protocol)
	{
		ConnectServer(callback, CreateUrl(protocol));
	}
	
	public void SendForm(DelegateWWW callback, Protocol protocol, WWWForm form)
	{
		ConnectServer(callback, CreateUrl(protocol), form);
	}
	
	/// <summary>
	/// These overloads bypass the buffer: they have no status, retry or timeout, and the callback
	/// receives the WWW even when it holds an error.
	/// </summary>
	public void ConnectServer(DelegateWWW callback, string url)
	{
		WWW www = new WWW(url);
		StartCoroutine(Download (callback, www));
	}
	
	public void ConnectServer(DelegateWWW callback, string url, WWWForm form)
	{
		WWW www = new WWW(url, form);
		StartCoroutine(Download (callback, www));
	}
	
	public void ConnectServer(DelegateWWW callback, string url, byte[] postData)
	{
		WWW www = new WWW(url, postData);
		StartCoroutine(Download (callback, www));
	}
	
	public void ConnectServer(DelegateWWW callback, string url, byte[] postData, Dictionary<string, string> headers)
	{
		// Copies the dictionary into the Hashtable that this WWW constructor takes for headers.
		Hashtable ht = new Hashtable();
		
		foreach(KeyValuePair<string, string> pair in headers)
		{
			ht.Add (pair.Key.ToString(), pair.Value.ToString());
		}
		
		WWW www = new WWW(url, postData, ht);
		StartCoroutine(Download (callback, www));
	}
	
	public void ConnectServer(ConnectionRequest request)
	{
		// Stamps the current lastReceivedSequence at send time, so a re-sent poll reports the
		// latest value rather than the one from when the request was built.
		if (request.OriginalMessage is GenericServer.PollMessage)
		{
			request.OriginalMessage.sequence = lastReceivedSequence;
		}

		// Serialized before the WWW is built, since CreateWWWFromRequest reads request.Form.
		request.SerializeMessage();
		request.Www = CreateWWWFromRequest(request);
		
		request.Status = ConnectionStatus.Active;
		
		StartCoroutine(Download (request));
	}
	
	
	/// <summary>
	/// The popup is shown at most once at a time. If input was blocked, it is unlocked so the
	/// player can answer the popup, and that state is remembered for a retry.
	/// </summary>
	private void ShowConnectionErrorPopup()
	{
		if (popupVisible)
		{
			return;
		}
		
		popupVisible = true;
		
		if (UIManager.instance.blockInput)
		{
			UIManager.instance.UnlockInput (true); // Should be handled by Connection manager callbacks
			
			wasInputLocked = true;
		}
		
		SimplePopup popup = SimplePopup._PopupSmall();
		
		string message =  Translations.GetString(1051);
		popup.Initialize(new DelegatePopup(ConnectionErrorConfirm), string.Empty, message, true, -49f, true, Translations.GetString(1164) , true, Translations.GetString(1789), true, true);
		
		// Moves the No button and the message to fixed local positions after Initialize has laid
		// them out.
		Vector3 pos =  popup.ButtonNo.transform.localPosition;
		Vector3 pos2 = popup.Message.transform.localPosition;
		
		popup.ButtonNo.transform.localPosition = 
			new Vector3(
				-5f,
				pos.y,
				pos.z
				);
		
		popup.Message.transform.localPosition = 
			new Vector3(
				pos2.x,
				4.3f,
				pos2.z
			);
	}
	
	/// <summary>
	/// The argument chooses between abandoning the failed request (goOffline true) and retrying it.
	/// </summary>
	private void ConnectionErrorConfirm(bool goOffline)
	{
		popupVisible = false;
		
		if (goOffline)
		{		
			Debug.Log ("Failed to deliver " + failedConnectionRequest);
			
			// Runs the stored request's failure delegates and marks it Complete; ResetSession then
			// empties the whole buffer before offline mode starts.
			if (failedConnectionRequest != null)
			{
				failedConnectionRequest.ConnectionFailedToDelegate();
				failedConnectionRequest.Status = ConnectionStatus.Complete;
				
				failedConnectionRequest = null;
			}
			
			ResetSession();
			LoginMenu.StartOfflineMode();
		}
		else
		{
			if (wasInputLocked)
			{
				UIManager.instance.LockInput (); // Should be handled by Connection manager callbacks
				
				wasInputLocked = false;
			}
			
			LoaderIcon.Get().SetFeedbackText(Translations.GetString(1803), false);
			
			Debug.Log ("Resending request");
			// When the failure came from an influence request, failedConnectionRequest is null, so
			// retrying from the popup re-sends nothing.
			if (failedConnectionRequest != null)
			{
				StartCoroutine (ResendConnectionRequest (failedConnectionRequest, RESEND_WAIT_FOR_SECONDS));
			}
		}
	}

	private IEnumerator Download( DelegateWWW callback, WWW www)
	{
		yield return www;
		if(www.error != null)
		{
			Debug.Log ("Connection error: " + www.error);
		}
		callback(www);
	}
	
	/// <summary>
	/// Checks isDone every 0.3 seconds instead of yielding the WWW, so it can give up after 10
	/// seconds. A timeout counts as an error even if WWW reported none.
	/// </summary>
	private IEnumerator Download( ConnectionRequest request )
	{
		float requestTime = Time.time;
		bool timeOut = false;
		string error = null;

		// Loop until request is done
		Debug.Log ("Waiting for WWW to complete");
		while(!request.Www.isDone)
		{
			if( Time.time - requestTime > 10)
			{
				timeOut = true;
				break;
			}
			yield return new WaitForSeconds(0.3f);
		}
		error = request.Www.error;
		if(timeOut)
		{
			error = "timed out";
		}

		if(!string.IsNullOrEmpty(error))
		{
            // On error, only the request's failure handling runs here and no delegate is called;
            // BufferCheck reacts to the request on a later frame.
            request.ConnectionFailed();
			Debug.LogWarning("Connection error: " + error + " failcount: " + request.ConnectionFailCount+ " try reconnect: " +request.TryReconnect+ request.ToString());
			
			// The loader is found by the name of its instantiated clone; if no object has that
			// name, nothing changes.
			GameObject loaderGO = GameObject.Find("Loader(Clone)");
			if(loaderGO != null)
			{
				loaderGO.GetComponent<LoaderIcon>().SetFeedbackText( Translations.GetString(1051), false );
			}
		}
		else
		{
			request.Status = ConnectionStatus.Complete;
			request.Error = null;
			if(resending)
			{
				GameObject loaderGO = GameObject.Find("Loader(Clone)");
				if(loaderGO != null)
				{
					Destroy (loaderGO);
				}
				resending = false;
			}
			// Rewinds the delegate chain before taking the first DelegateRequest. For a poll, that
			// delegate is PollReply, which then passes the request on to the next delegate.
			request.ResetNextDelegateIndex();
			DelegateRequest del = (DelegateRequest)request.GetNextDelegate(typeof(DelegateRequest));
			del(request);
		}
		// Disposed in both branches, after any delegates have run.
		request.Www.Dispose();
	}
	
	private IEnumerator CancelRequestDownload( ConnectionRequest request, float delay )
	{
		yield return new WaitForSeconds(delay);
		request.Www.Dispose();
	}
	
	IEnumerator Download( DelegateXml del, WWW www)
	{
		yield return www;
		if(www.error != null)
		{
			Debug.Log ("Connection failed");
		}
		del(www.error, www.text);
	}
	
	public WWW CreateWWWFromRequest( ConnectionRequest request )
	{
		string url = CreateUrl(request.Protocol);
		WWW www = CreateWWW (url, request.Form, request.Protocol);
		return www;
	}
	
	/// <summary>
	/// HTTPS sends the form's raw bytes with the form's headers plus the Authorization value. Other
	/// protocols send the form as it is, or a plain GET when the form is null.
	/// </summary>
	public WWW CreateWWW(string url, WWWForm form, Protocol protocol)
	{
		WWW www;
		
		if (protocol == Protocol.Https)
		{
			Hashtable headers = form.headers;
			byte[] rawData = form.data;
			headers["Authorization"] = authorizationHeader;
			
			www = new WWW(url, rawData, headers);
		}
		else if(form != null)
		{
			www = new WWW(url, form);
		}
		else
		{
			www = new WWW(url);			
		}
		
		return www;
	}
	
	public string CreateUrl( Protocol protocol )
	{
		string combinedUrl = GetProtocolString(protocol);
		
		if(USE_DOMAIN_NAME)
		{
			combinedUrl += URL_DOMAIN + "/";
		}
		else
		{
			combinedUrl += URL_IP_ADDRESS  + "/";
		}
		
		combinedUrl += URL_SERVER_PATH;

		return combinedUrl;
	}
	
	public string CreateUrl( string filename, string filetype, Protocol protocol, string host, params string[] subfolders )
	{
		string combinedUrl = null;
		
		string protocolStr = GetProtocolString(protocol);
		combinedUrl += protocolStr + host + "/";
		for(int i=0; i < subfolders.Length; i++)
		{
			if(i > 0)
			{
				combinedUrl += "/";
			}
			combinedUrl += subfolders[i];
		}
		combinedUrl += "/" + filename + "." + filetype;
		return combinedUrl;
	}
	
	public void GetCardXML(DelegateXml del)
	{
		StartCoroutine(Download(del, CardXMLWWW()));
	}
	
	public WWW CardXMLWWW()
	{
		WWW www = new WWW(CardXMLUrl());
		return www;
    }
	
	/// <summary>
	/// Joins IP, path and filename with no protocol prefix and no separator between path and
	/// filename, so the result relies on the configured path ending in a slash.
	/// </summary>
	public string CardXMLUrl()
	{
		string combinedUrl = URL_IP_ADDRESS  + "/" + URL_CARD_XML_PATH + CARD_XML_FILENAME;
		return combinedUrl;
	}
	
	public string GetProtocolString(Protocol protocol)
	{
		string protocolStr = URL_HTTP;
		switch (protocol)
		{
			case Protocol.Http:
				protocolStr = URL_HTTP;
				break;
			case Protocol.Https:
				protocolStr = URL_HTTPS;
				break;
			case Protocol.File:
				protocolStr = URL_FILE;
				break;
			default:
				break;
		}
		
		return protocolStr;
	}
	

	// Should be called right after initialize player
	// to ensure that the first poll messages corresponds to the game
	// session created after the player logged in
	public void StartPoll(Protocol protocol, DelegateResult endDel)
	{
		// The request is built once and reused for every poll. replyDel is added at index 0 so
		// that Download's first DelegateRequest lookup reaches PollReply ahead of the server reply
		// handler.
		DelegateRequest handlePollResponse = new DelegateRequest(MessageReplyHandler._ServerReply);
		GenericServer.PollMessage pollMessage = new GenericServer.PollMessage(SessionId);
		ConnectionRequest request = new ConnectionRequest(handlePollResponse,  protocol, pollMessage);
		
		DelegateRequest replyDel = new DelegateRequest(PollReply);
		if(endDel != null)
		{
			request.AddDelegate(endDel);
		}
		request.AddDelegate(replyDel, 0);
		pollRequest = request;
		pollServer = true;
	}
	
	/// <summary>
	/// Removing the poll from the buffer does not stop a download already in progress; that
	/// download's delegates still run when it finishes.
	/// </summary>
	public void StopPoll()
	{
		pollServer = false;
		RemoveRequestFromBuffer(pollRequest);
		pollRequest = null;
		pollWaitingReply = false;
		// Because the timer is reloaded here, the next StartPoll waits a full interval before its
		// first poll.
		pollTimer = POLL_INTERVAL;
	}

	void PollServer()
	{
		// This should only happen if a freak error or log-out occurred
		if(pollRequest == null)
		{
			StopPoll ();
			return;
		}

		// Skips this tick if any poll request is still buffered; pollTimer has already been
		// reloaded, so the next attempt comes one interval later.
		bool hasPendingPoll = requestBuffer.Exists( delegate( ConnectionRequest X ){return X.IsPollRequest;} );
		if(hasPendingPoll)
		{
			return;
		}

		pollWaitingReply = true;
		pollRequest.Status = ConnectionStatus.Inactive;
		AddRequestToBuffer(pollRequest);
	}

	/// <summary>
	/// Runs first in the poll's delegate chain: it forwards the request to the next
	/// DelegateRequest, then clears pollWaitingReply so the countdown resumes.
	/// </summary>
	void PollReply(ConnectionRequest request)
	{
		DelegateRequest del = (DelegateRequest)request.GetNextDelegate(typeof(DelegateRequest));
		del(request);
		pollWaitingReply = false;
	}
	
	void ConnectionLost()
	{
		EventReporter.ReportEvent("MATCH_CONNECTION_COST", true, false, "Platform", MessageCreator.GetPlatform().ToString());
		pollServer = false;
		pollWaitingReply = false;
	}


	/// <summary>
	/// Static shortcuts that go through Instance and so create the singleton on first use.
	/// </summary>
	public static void _AddRequestToBuffer(ConnectionRequest request)
	{
		Instance.AddRequestToBuffer(request);
	}

	public static void _SendConnectionRequest(ConnectionRequest request)
	{
		Instance.SendConnectionRequest(request);
	}

	public static void _SendRequest(DelegateWWW callback, Protocol protocol)
	{
		Instance.SendRequest(callback, protocol);
	}

	public static void _SendForm(DelegateWWW callback, Protocol protocol, WWWForm form)
	{
		Instance.SendForm(callback, protocol, form);
	}

	public static void _StartPoll(Protocol protocol, DelegateResult endDel)
	{
		Instance.StartPoll(protocol, endDel);
	}

	public static void _StopPoll()
	{
		Instance.StopPoll();
	}

}
