/*
 * Holds one request to a game server through Unity's WWW and WWWForm: the outgoing message, its
 * form, the WWW object, the reply, status, error text, a failure counter and an ordered list of
 * callback delegates. The original message is serialized into a form field named "data" by
 * SerializeMessage or ChangeSessionId. After a failure, ConnectionFailed records the WWW error and
 * Reconnect decides whether another attempt is allowed. After a response, DeserializeMessage fills
 * ReplyMessage or Error. Callbacks are read through a cursor that ResetNextDelegateIndex rewinds
 * and GetNextDelegate(Type) advances.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using GenericServer;
using UnityEngine;
using System.Linq;
using System.Reflection;
using GarbeRio.Extraordinaries.Server;

public class ConnectionRequest {

    private int requestId;

    /// <summary>
    /// Cursor into delegates; only GetNextDelegate(Type) advances it, and ResetNextDelegateIndex
    /// sets it back to 0.
    /// </summary>
    private int nextDelIndex;

    /// <summary>
    /// Delegates to be called after request (first == success, second == error).
    /// </summary>
    private ArrayList delegates = new ArrayList();

    private Protocol protocol;

    private WWWForm form;
    private Message originalMessage;
    /// <summary>
    /// Incremented once per ConnectionFailed call and compared with tryReconnect in Reconnect.
    /// </summary>
    private int connectionFailCount;

    /// <summary>
    /// Try reconnect (2 = try 2 times if request fails). If negative, reconnect is tried without limit.
    /// </summary>
    private int tryReconnect = -1;

    private WWW www;

    private ConnectionStatus status;
    private Message replyMessage;
    private string error;

    // CONSTRUCTOR

    public ConnectionRequest(DelegateRequest delegateRequest, Protocol protocol) {
        AddDelegate(delegateRequest);
        this.protocol = protocol;
    }

    public ConnectionRequest(DelegateRequest delegateRequest, Protocol protocol, Message message) {
        originalMessage = message;

        AddDelegate(delegateRequest);
        this.protocol = protocol;
    }

	// GETTERS and SETTERS
    
	public Protocol Protocol {
		get { return this.protocol; }
		set { protocol = value; }
	}
	
	public WWWForm Form {
		get { return this.form; }
		set { form = value; }
	}

	public WWW Www {
		get { return this.www; }
		set { this.www = value; }
	}

	public ConnectionStatus Status {
		get { return this.status; }
		set { status = value; }
	}

	public int ConnectionFailCount {
		get { return connectionFailCount; }
		set { connectionFailCount = value; }
	}

	public int TryReconnect {
		get { return tryReconnect; }
		set { tryReconnect = value; }
	}

	public Message ReplyMessage {
		get { return replyMessage; }
		set { replyMessage = value; }
	}

	public Message OriginalMessage {
		get { return originalMessage; }
		set { originalMessage = value; }
	}
		
    public bool IsPollRequest {
        get { return originalMessage != null && originalMessage is PollMessage; }
    }

	public string Error {
		get { return error; }
		set { error = value; }
	}

    public int RequestId { get { return requestId; } set { requestId = value; } }

    // METHODS
    public bool isCriticalMessage() {
        // A null OriginalMessage counts as critical, because an is-check on null is false and both
        // negations become true.
        return !(OriginalMessage is PollMessage) && !(OriginalMessage is StillAliveMessage);
    }

    // DELEGATES
    
    public void AddDelegate(Delegate del) {
        this.delegates.Add(del);
    }
    
    /// <summary>
    /// Rebuilds the list, inserting newDel just before the delegate at index, e.g. [A,B] with index
    /// 1 gives [A,newDel,B]; only an index from 0 to Count-1 places newDel when the list is
    /// non-empty, while an empty list simply appends it.
    /// </summary>
    public void AddDelegate(Delegate newDel, int index) {
        if (delegates.Count > 0) {
            ArrayList newDels = new ArrayList();

            for (int i = 0; i < delegates.Count; i++) {
                Delegate del = (Delegate)delegates[i];

                if (i == index) {
                    newDels.Add(newDel);
                }

                newDels.Add(del);
            }

            delegates = newDels;
        } else {
            AddDelegate(newDel);
        }
    }

    private bool IsDelegateOfType(Delegate del, Type type) {
        // Compares exact runtime types, so a delegate of any other delegate type does not match,
        // even one with the same signature.
        if (del.GetType().Equals(type)) {
            return true;
        }

        return false;
    }

    // DELEGATES END
    
	public void ResetStatus() {
		// Leaves connectionFailCount, form and the delegate cursor unchanged, so failure counting
		// carries on across resets.
		status = ConnectionStatus.Inactive;

		replyMessage = null;
		error = null;
	}

    public void ResetNextDelegateIndex() {
        this.nextDelIndex = 0;
    }

    public Delegate GetNextDelegate(Type type) {
        Delegate del = GetNextDelegate();

        // The cursor moves only on a match; a mismatch throws and leaves the cursor where it was.
        if (del != null && IsDelegateOfType(del, type)) {
            nextDelIndex++;

            return del;
        }

        throw new System.Exception("Next delegate is not expected type");
    }

    public Delegate GetNextDelegate() {
        // Peeks without advancing, so repeated calls return the same delegate; an empty list or a
        // spent cursor throws.
        if (nextDelIndex >= delegates.Count) {
            throw new Exception("All delegates are used or there is no delegates. nextDelIndex: " + nextDelIndex + " total delegates: " + delegates.Count);
        }

        Delegate del = (Delegate)delegates[nextDelIndex];

        return del;
    }

    public Delegate GetLastDelegate() {
        Delegate del = null;

        if (delegates.Count > 0) {
            del = (Delegate)delegates[delegates.Count - 1];
        }

        return del;
    }

    /// <summary>
    /// Scans from the start and ignores the cursor, returning the first exact type match or null.
    /// </summary>
    public Delegate GetDelegateOfType(Type type) {

        for (int i = 0; i < delegates.Count; i++) {
            Delegate del = (Delegate)delegates[i];

            if (IsDelegateOfType(del, type)) {
                return del;
            }
        }

        return null;
    }

    // METHODS

    public void ConnectionFailed() {
        this.status = ConnectionStatus.Failed;

        connectionFailCount++;

        this.error = www.error;
    }

    public bool Reconnect() {
        // Example with tryReconnect 2: after the first failure the count is 1 and 2 > 1 allows a
        // retry; after the second the count is 2 and retries stop. Any negative value always
        // allows a retry.
        if (tryReconnect < 0 || tryReconnect > connectionFailCount) {
            return true;
        }

        return false;
    }

	public void ChangeSessionId(int newSessionId) {
		if (originalMessage != null) {
			WWWForm form = new WWWForm();

			// The direct cast throws if originalMessage is not a ToServerMessage; the message
			// object itself is modified, so later serializations also carry the new session id.
			ToServerMessage newOriginalMessage = (ToServerMessage)originalMessage;
			
			if (newOriginalMessage != null) {
				newOriginalMessage.sessionId = newSessionId;
			}

			form.AddField("data", MessageSerializer.serialize((Message) originalMessage));

			this.form = form; 
		}
	}

    public void SerializeMessage() {
        // Replaces any earlier form; the field name "data" matches the one ChangeSessionId writes.
        this.form = new WWWForm();
        this.form.AddField("data", MessageSerializer.serialize((Message) originalMessage));
    }

    public bool DeserializeMessage() {
        try {
            // Only MessageErrorException is caught here; any other exception from deserialization
            // propagates to the caller.
            replyMessage = MessageDeserializer.deserialize(this.www.text);
        } catch (MessageErrorException e) {
			// Error text prefers the error carried by the server's message and falls back to the
			// exception text; the error message is still stored as replyMessage.
			if (e.msg != null) {
				error = e.msg.getError();
			}

			if (error == null) {
				error = e.ToString();
			}

			replyMessage = e.msg;

            return false;
        }

        return true;
    }

    public void CallDelegateResult(string result) {
        // Finds the first DelegateResult regardless of the cursor; if none exists it only logs.
        DelegateResult del = (DelegateResult) GetDelegateOfType(typeof(DelegateResult));

        if (del == null) {
            UnityEngine.Debug.Log("Result delegate not found!");
            return;
        }

        del(result);
    }

    public void ConnectionFailedToDelegate() {
        // Uses the last delegate in the list as the failure callback.
        Delegate del = GetLastDelegate();
        string REASON = ConnectionManager.ConnectionFailedError;

        if(del == null) {
            return;
        }

        // Builds an argument for every parameter: null for reference types, a zero-filled instance
        // from GetUninitializedObject for value types, then puts the failure text in the first
        // slot. The delegate therefore needs at least one parameter whose first accepts a string,
        // or the assignment or DynamicInvoke throws.
        ParameterInfo[] ps = del.Method.GetParameters();
        object[] args = new object[ps.Length];

        for (var i = 0; i < ps.Length; i++) {
            var p = ps[i];
            var p_type = p.ParameterType;
            object value;

            if (p_type.IsClass) {
                value = null;
            } else {
                UnityEngine.Debug.Log("************* WP8 DEBUG START *************");
                UnityEngine.Debug.Log("type: " + p_type);
                value = FormatterServices.GetUninitializedObject(p_type);
            }

            args[i] = value;

            UnityEngine.Debug.Log(string.Format("i = {0}, value = {1}", i, value));
        }

        args[0] = REASON;

        UnityEngine.Debug.Log("Error = " + REASON + ", trying dynamic invoke...");
        del.DynamicInvoke(args);
        UnityEngine.Debug.Log("Dynamic invoke done!");
        UnityEngine.Debug.Log("************* WP8 DEBUG END *************");
    }

    // PRINTINT

    public override string ToString() {
        string message = "ConnectionRequest\n";


        message += "RequestId: " + requestId + "\n";
        message += "Protocol: " + protocol + "\n";
        message += "WWWForm: " + form + "\n";
        message += "Original Message: " + originalMessage + "\n";
        message += "Connection fail count: " + connectionFailCount + "\n";
        message += "Try reconnect (-1 = infinity): " + tryReconnect + "\n";
        message += "WWW: " + www + "\n";
        message += "Connection Status: " + status + "\n";
        message += "Error: " + error;
        
        return message;
    }
}
