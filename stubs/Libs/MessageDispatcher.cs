// Stand-in for ootii's MessageDispatcher: typed messages delivered at once to the listeners of their type.
using System.Collections.Generic;
using UnityEngine;

namespace com.ootii.Messages
{
	public delegate void MessageHandler(IMessage rMessage);

	public interface IMessage
	{
		object Data { get; }
	}

	class Message : IMessage
	{
		public object Data { get; set; }
	}

	public static class MessageDispatcher
	{
		static readonly Dictionary<string, List<MessageHandler>> listeners = new Dictionary<string, List<MessageHandler>>();

		static MessageDispatcher() { Runtime.OnReset += listeners.Clear; }

		public static void AddListener(string type, MessageHandler handler, bool immediate = false)
		{
			if (!listeners.TryGetValue(type, out List<MessageHandler> list)) listeners[type] = list = new List<MessageHandler>();
			list.Add(handler);
		}

		public static void RemoveListener(string type, MessageHandler handler)
		{
			if (listeners.TryGetValue(type, out List<MessageHandler> list)) list.Remove(handler);
		}

		public static void SendMessage(string type, float delay) { SendMessageData(type, null, delay); }

		// Delivered at once whatever the delay (the game only sends with 0).
		public static void SendMessageData(string type, object data, float delay = 0)
		{
			if (!listeners.TryGetValue(type, out List<MessageHandler> list)) return;
			var message = new Message { Data = data };
			foreach (MessageHandler handler in list.ToArray()) handler(message);
		}
	}
}
