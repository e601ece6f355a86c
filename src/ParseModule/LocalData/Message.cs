/*
 * Message is a serializable type, sender and payload triple; both short constructors leave
 * senderId empty, and the one-argument form also leaves payload empty. Messages holds a list of
 * raw byte arrays with its own change counter, which its Bytes setter does not increment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ParseModule.LocalData
{
	[Serializable]
	public class Message 
	{
		public string type;
		public string senderId;
		public string payload;

		public Message() { }

		public Message(string type, string payload)
		{
			this.type = type;
			this.senderId = string.Empty;
			this.payload = payload;
		}

		public Message(string type)
		{
			this.type = type;
			this.senderId =  string.Empty;
			this.payload = string.Empty;
		}
	}

	[Serializable]
	public class Messages
	{
		[SerializeField]
		private List<byte[]> _bytes;
		[SerializeField]
		private int _changes;

		public Messages() { }
		
		public List<byte[]> Bytes
		{
			get { return _bytes; }
			set
			{
				_bytes = value;
			}
		}
		
		public int Changes
		{
			get
			{
				return _changes;
			}
			set
			{
				_changes = value;
			}
		}
	}
}
