using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

// The message framework shared by the client and the game server: messages travel as XML with their class named in it.
namespace GenericServer
{
	[Serializable]
	public class Message
	{
		public string error;

		public int sequence { get; set; }

		public string getError()
		{
			return error;
		}

		public override string ToString()
		{
			// For example "PollReply #12", with the error appended only when one is set.
			return GetType().Name + " #" + sequence + (error != null ? " error: " + error : "");
		}
	}

	[Serializable]
	public class ToServerMessage : Message
	{
		/// <summary>
		/// -1 until a session id is given.
		/// </summary>
		public int sessionId = -1;
		public ToServerMessage() {}
		public ToServerMessage(int sessionIdP) { sessionId = sessionIdP; }
	}

	[Serializable]
	public class ReplyMessage : Message
	{
		public ReplyMessage() {}
		public ReplyMessage(string errorP) { error = errorP; }
	}

	// A message that the server passes on to the sender's opponent.
	[Serializable]
	public class ToOpponentMessage : ToServerMessage
	{
		public ToOpponentMessage() {}
		public ToOpponentMessage(int sessionIdP) : base(sessionIdP) {}
	}

	// A move in a match, passed on to the opponent through its polls.
	[Serializable]
	public class GameToOpponentMessage : ToOpponentMessage
	{
		public GameToOpponentMessage() {}
		public GameToOpponentMessage(int sessionIdP) : base(sessionIdP) {}
	}

	// "Anything for me?": sequence is the last event the client has seen.
	[Serializable]
	public class PollMessage : ToServerMessage
	{
		public PollMessage() {}
		public PollMessage(int sessionIdP) : base(sessionIdP) {}
	}

	// The events after the polled sequence, each with its own sequence.
	[Serializable]
	public class PollReply : ReplyMessage
	{
		/// <summary>
		/// Holds subclasses of Message; the serializer writes each with its own type.
		/// </summary>
		public List<Message> events = new List<Message>();
	}

	[Serializable]
	public class LoginMessage : ToServerMessage
	{
		public string email;
		public string password;
		public string clientVersion;
	}

	[Serializable]
	public class LoginReply : ReplyMessage
	{
		public int sessionId;
		public string username;
		public string email;
	}

	[Serializable]
	public class RegisterMessage : ToServerMessage
	{
		public string email;
		public string password;
		public int platform;
	}

	[Serializable]
	public class RegisterReply : ReplyMessage
	{
		public string account;
	}

	[Serializable]
	public class SocialRegisterMessage : ToServerMessage
	{
		public string userId;
		public string email;
		public string password;
		public string username;
	}

	[Serializable]
	public class SocialLoginAndRegisterEmailMessage : ToServerMessage
	{
		public string userId;
		public GarbeRio.Extraordinaries.Server.SOCIAL_PLATFORM providerPlatform;
		public string email;
		public string clientVersion;
	}

	// A null name or e-mail stays as it is.
	[Serializable]
	public class SetUserNameMessage : ToServerMessage
	{
		public string username;
		public string email;
		public SetUserNameMessage() {}
		public SetUserNameMessage(int sessionIdP, string newUsername, string newEmail) : base(sessionIdP)
		{
			username = newUsername;
			email = newEmail;
		}
	}

	[Serializable]
	public class SetPasswordMessage : ToServerMessage
	{
		public string username;
		public string email;
		public string password;
		public string facebookId;
		public SetPasswordMessage() {}
		public SetPasswordMessage(int sessionIdP, string userName, string emailP, string md5Password, string fbId) : base(sessionIdP)
		{
			username = userName;
			email = emailP;
			password = md5Password;
			facebookId = fbId;
		}
	}

	public class MessageErrorException : Exception
	{
		public Message msg;

		/// <summary>
		/// With a null message the text becomes "error reply".
		/// </summary>
		public MessageErrorException(Message message) : base(message != null ? message.getError() : "error reply")
		{
			msg = message;
		}

		/// <summary>
		/// Used for unreadable text; msg stays null.
		/// </summary>
		public MessageErrorException(string text, Exception inner) : base(text, inner) {}
	}

	public static class MessageXml
	{
		static XmlSerializer serializer;

		// One serializer over every message class of this assembly, so that the XML names the concrete class.
		public static XmlSerializer Serializer
		{
			get
			{
				if (serializer == null)
				{
					List<Type> types = new List<Type>();
					foreach (Type t in typeof(Message).Assembly.GetTypes())
					{
						// Only public, concrete subclasses in this assembly are registered. Any
						// other message class can be neither written nor read.
						if (t.IsSubclassOf(typeof(Message)) && t.IsPublic && !t.IsAbstract)
						{
							types.Add(t);
						}
					}
					// Messages are written under the Message root with their concrete type named,
					// so any registered subclass reads back as itself.
					serializer = new XmlSerializer(typeof(Message), types.ToArray());
				}
				return serializer;
			}
		}
	}

	public static class MessageSerializer
	{
		public static string serialize(Message msg)
		{
			StringWriter writer = new StringWriter();
			MessageXml.Serializer.Serialize(writer, msg);
			return writer.ToString();
		}
	}

	public static class MessageDeserializer
	{
		// Throws MessageErrorException for an error reply or text that is no message.
		public static Message deserialize(string text)
		{
			Message msg;
			try
			{
				// Null text is read as empty, which the serializer rejects. It then surfaces as
				// MessageErrorException like any other non-message.
				msg = (Message)MessageXml.Serializer.Deserialize(new StringReader(text ?? ""));
			}
			catch (InvalidOperationException e)
			{
				throw new MessageErrorException("Not a message: " + text, e);
			}
			// Callers never receive an error reply as a value; it arrives as the exception's msg.
			if (msg.getError() != null)
			{
				throw new MessageErrorException(msg);
			}
			return msg;
		}
	}
}
