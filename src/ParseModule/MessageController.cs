/*
 * Moves player messages between the server and the game. FetchMessages loads the user's Messages
 * object, turns its strings into LocalData.Message values, empties the array on the server, saves
 * it, then hands the list to the callback. If the fetch fails or no server is reachable, the
 * callback gets an empty list. SendMessage and GetMessageCount go through Server.CloudCall, keyed
 * by socialNetworkId and by username.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ParseModule.ServerData;
using System;

namespace ParseModule {
	public static class MessageController {

		public static void FetchMessages(Action<List<LocalData.Message>> callback) {
			// Reachability is checked first, so no request is made offline.
			if(Reachability.IsServerReachable) {
				if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
					Debug.Log("MessageController : FetchMessages() - Internet connection detected, fetching messages.");
				}

				//Get the messages for the current user from the server
				Server.FetchObject<string, Messages>("Messages", "objectId", UserController.ServerUser.Messages.ObjectId, (ServerResult<Messages> result) => {
					//Default to empty list
					List<LocalData.Message> deserializedMessages= new List<LocalData.Message>();
					if(result.isSuccessful) {
						if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
							Debug.Log("MessageController : FetchMessages() - Success.");
						}

						Messages serverMessages = result.payload;

						//If there are no messages, create an empty array
						if(serverMessages.MessageArray == null) {
							// A null array becomes empty, so the copy and deserialize step below
							// has a list to work on.
							serverMessages.MessageArray = new List<string>();
						} 

						//Deserialize messages, erase the server and return the messages
						deserializedMessages = FileIO.DeserializeList<LocalData.Message>(new List<string>(serverMessages.MessageArray));
						
						//Erase messages in the server
						serverMessages.MessageArray = new string[0];
						
						//Save the messages to the server
						Server.SaveObject(serverMessages, (ServerResult serverResult) => {
							// A failed save is only logged; the caller still receives the
							// deserialized messages.
							if(!serverResult.isSuccessful) {
								if(Log.Validate(Log.Type.Server, Log.Verbosity.Warning)) {
									Debug.LogWarning("MessageController : FetchMessages() - Failed to save message object : "+serverResult.error);
								}
							}
							callback(deserializedMessages);
						});
					}
					else {
						if(Log.Validate(Log.Type.Server, Log.Verbosity.Warning)) {
							Debug.LogWarning("MessageController : FetchMessages() - Failed with "+result.error);
						}
						callback(deserializedMessages);
					}
				});
			}
			else {
				if(Log.Validate(Log.Type.Server, Log.Verbosity.Warning)) {
					Debug.LogWarning("MessageController : FetchMessages() - No internet connection, cannot fetch messages.");
				}
				callback(new List<LocalData.Message>());
			}
		}

		public static void SendMessage(LocalData.Message message, List<string> recipients, Action callback) {
			// Value holds every recipient's social network ID, and the message is serialized with
			// FileIO before sending.
			IDictionary<string, object> kwargs = new Dictionary<string, object>() {
				{"Class","User"},
				{"Key","socialNetworkId"},
				{"Value",recipients},
				{"Message",FileIO.Serialize(message)}
			};
			Server.CloudCall("sendMessage", kwargs, (ServerResult result) => {
				if(!result.isSuccessful) {
					Debug.Log("MessageController : SendMessage() : Failed to send message : "+result.error);
				}
				// The callback runs whether or not the send succeeded; failures are only logged.
				callback();
			});
		}

		public static void GetMessageCount(Action<int> callback) {
			// Looks the user up by username rather than by socialNetworkId.
			IDictionary<string, object> kwargs = new Dictionary<string, object>() {
				{"Class","User"},
				{"Key","username"},
				{"Value",UserController.LocalUser.Username}
			};
			Server.CloudCall("fetchMessageCount", kwargs, (ServerResult<int> result) => {
				// Logs success and passes the payload on without checking result.isSuccessful.
				Debug.Log("GetMessageCount() - Success.");
				Debug.Log("GetMessageCount() - Message Count: "+result);
				callback(result.payload);
			});
		}


	}

}
