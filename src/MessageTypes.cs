/*
 * Maps each message type string to a MessageLogic that turns a LinkedMessage into MessageSlideData
 * for display. GetData looks up the logic by message.type, and each subclass builds a localized
 * title and text, the sender's avatar, an icon and an onAccept action, then passes them to the
 * shared protected CreateMessageData. Accept actions reply with a message, load a challenge level,
 * update friend IDs or restore a purchase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ParseModule;
using ParseModule.LocalData;
using I2.Loc;
using UserInterface.MessageSlide;
using UserInterface;
using UserInterface.System;
using Purchasing;

public static class MessageTypes
{
	/// <summary>
	/// Keys must match message.type exactly. An unknown type makes the indexer in GetData throw
	/// KeyNotFoundException.
	/// </summary>
	public static readonly Dictionary<string, MessageLogic> Messages = 
		new Dictionary<string, MessageLogic>() 
	{
		{"Life", new LifeGivenMessageLogic()},
		{"LifeRequest", new LifeRequestedMessageLogic()},
		{"Moves", new MovesMessageLogic()},
		{"Challenge", new ChallengeMessageLogic()},
		{"Unlock", new UnlockReceivedMessageLogic()},
		{"UnlockRequest", new UnlockRequestMessageLogic()},
		{"Support", new SupportMessageLogic()}
	};

	public static MessageSlideData GetData(LinkedMessage linkedMessage)
	{
		return Messages[linkedMessage.message.type].CreateMessageData(linkedMessage);
	}
}

public abstract class MessageLogic
{
	/// <summary>
	/// Static, so the icon cache is shared by all MessageLogic subclasses.
	/// </summary>
	private static Dictionary<string, GameObject> _sprites;

	public abstract string MessageTitle { get; }
	
	public virtual MessageSlideData CreateMessageData(LinkedMessage linkedMessage)
	{
		return new MessageSlideData();
	}
	
	protected MessageSlideData CreateMessageData(string title, string text, 
	                                            Sprite pic, Action<bool> onAccept, GameObject icon, string buttonText, Message message, string avatarId)
	{
		MessageSlideData data = new MessageSlideData();
		data.title = title;
		data.text = text;
		data.pic = pic;
		data.type = MessageSlideType.Generic;
		data.onAccept = onAccept;
		data.icon = icon;
		data.buttonText = buttonText;
		data.message = message;
		data.avatarId =avatarId;
		return data;
	}
	
	protected GameObject GetMessageSprite(string sprite)
	{
		if (_sprites == null)
		{
			_sprites = new Dictionary<string, GameObject>();
		}
		
		if (!_sprites.ContainsKey(sprite))
		{
			// Caches whatever Resources.Load returns, including null for a missing asset, so each
			// path is loaded at most once.
			_sprites.Add(sprite, Resources.Load<GameObject>("MessageIcons/" + sprite));
		}
		
		return _sprites[sprite];
	}
	
	protected string FirstName(string name)
	{
		// Returns the first space-separated word, so "Ana Lopez" becomes "Ana" and a name without
		// spaces is returned whole.
		string[] names = name.Split(' ');
		return names.Length > 0 ? names[0] : string.Empty;
	}
}

public class LifeRequestedMessageLogic : MessageLogic
{
	public override string MessageTitle 
	{ 
		get
		{
			return ScriptLocalization.Get("MSGS_LifeGive");
		}
	}
	
	public override MessageSlideData CreateMessageData(LinkedMessage linkedMessage)
	{
		string title = MessageTitle;
		string subText = string.Format(ScriptLocalization.Get("MSGS_LifeGiveSubtext"), FirstName(linkedMessage.sender.Name));
		Sprite pic = SpriteTools.SpriteFromTexture(linkedMessage.sender.Avatar);
		Action<bool> onAccept = delegate
		{
			// Replies to the requester by sending a "Life" message to the original sender id.
			SocialConduit.SendMessage(linkedMessage.message.senderId, new Message("Life"));	
		};
		GameObject icon = GetMessageSprite("LifeRequest");
		
		return CreateMessageData(title, subText, pic, onAccept, icon, "MSGS_Send", linkedMessage.message, linkedMessage.sender.Id);
	}
}

public class ChallengeMessageLogic : MessageLogic
{
	public override string MessageTitle 
	{ 
		get
		{
			return ScriptLocalization.Get("MSGS_Challenge");
		}
	}
	
	public override MessageSlideData CreateMessageData(LinkedMessage linkedMessage)
	{
		string title = MessageTitle;
		Sprite pic = SpriteTools.SpriteFromTexture(linkedMessage.sender.Avatar);
		LevelData level;
		// On a parse failure, level is a default LevelData and the text reads "a level".
		bool parsed = ParseLevelData(linkedMessage.message.payload, out level);
		// Set even when parsing failed, so level is never left without a challenger.
		level.challenger = linkedMessage.sender.Id;
		string levelRep = parsed ? GetLevelRepresentation(level) : "a level";
		string subText = string.Format(ScriptLocalization.Get("MSGS_ChallengeSubtext"), FirstName(linkedMessage.sender.Name), levelRep);
		Action<bool> onAccept = delegate (bool acceptAll)
		{
			// Does nothing for accept-all, for an unparsed payload, or when Progress compares
			// below the level. Otherwise it clears popups and loads the level.
			if (acceptAll || !parsed || StorageMediator.Progress.CompareTo(level) < 0)
			{
				return;
			}
			PopupMachine.ClearAll();
			StateMachine.LoadNewState(new GameState(level));
		};
		GameObject icon = GetMessageSprite("Challenge");
		return CreateMessageData(title, subText, pic, onAccept, icon, "MSGS_Accept", linkedMessage.message, linkedMessage.sender.Id);
	}
	
	private bool ParseLevelData(string contents, out LevelData level)
	{
		try
		{
			level = FileIO.Deserialize<LevelData>(contents);
			return true;
		}
		catch (Exception)
		{
			level = new LevelData();
			return false;
		}
	}
	
	private string GetLevelRepresentation(LevelData data)
	{
		// Converts to one-based display. If GlobalQuestNumber returns 4 and data.level is 2, this
		// gives "Quest 5 Puzzle 3".
		return string.Format("Quest {0} Puzzle {1}", MapConstants.GlobalQuestNumber(data.map, data.quest) + 1, data.level + 1);
	}
}

public class UnlockRequestMessageLogic : MessageLogic
{
	public override string MessageTitle 
	{ 
		get
		{
			return ScriptLocalization.Get("MSGS_UnlockReq");
		}
	}
	
	public override MessageSlideData CreateMessageData(LinkedMessage linkedMessage)
	{
		string title = MessageTitle;
		string subText = string.Format(ScriptLocalization.Get("MSGS_UnlockReqSub"), FirstName(linkedMessage.sender.Name));
		Sprite pic = SpriteTools.SpriteFromTexture(linkedMessage.sender.Avatar);
		Action<bool> onAccept = delegate
		{
			// Replies with an "Unlock" message to the requester.
			SocialConduit.SendMessage(linkedMessage.message.senderId, new Message("Unlock"));	
		};
		GameObject icon = GetMessageSprite("UnlockRequest");
		
		return CreateMessageData(title, subText, pic, onAccept, icon, "MSGS_Send", linkedMessage.message, linkedMessage.sender.Id);
	}
}

public class UnlockReceivedMessageLogic : MessageLogic
{
	public override string MessageTitle 
	{ 
		get
		{
			return ScriptLocalization.Get("MSGS_Unlock");
		}
	}
	
	public override MessageSlideData CreateMessageData(LinkedMessage linkedMessage)
	{
		string title = MessageTitle;
		string subText = string.Format(ScriptLocalization.Get("MSGS_UnlockSubtext"), FirstName(linkedMessage.sender.Name));
		Sprite pic = SpriteTools.SpriteFromTexture(linkedMessage.sender.Avatar);
		Action<bool> onAccept = delegate
		{
			// Passes the sender id to GameStateController.UpdateFriendIDs.
			GameStateController.UpdateFriendIDs(linkedMessage.sender.Id, null);	
		};
		GameObject icon = GetMessageSprite("UnlockGiven");
		
		return CreateMessageData(title, subText, pic, onAccept, icon, "MSGS_Accept", linkedMessage.message, linkedMessage.sender.Id);
	}
}

public class SupportMessageLogic : MessageLogic
{
	public override string MessageTitle 
	{ 
		get
		{
			return ScriptLocalization.Get("MSGS_Support");
		}
	}
	
	public override MessageSlideData CreateMessageData(LinkedMessage linkedMessage)
	{
		// The payload is a product key. If it is absent, purchase stays null and the error text is
		// shown.
		ProductList.AllProducts.TryGetValue(linkedMessage.message.payload, out Product purchase);
		
		string title = MessageTitle;
		string subText = purchase != null
			? string.Format(ScriptLocalization.Get("MSGS_SupportSubtext"), purchase.GetProductName())
			: ScriptLocalization.Get("MSGS_SupportError");
		Sprite pic = null;
		Action<bool> onAccept = delegate
		{
			// Restores by payload whether or not the lookup above succeeded.
			ProductList.RestoreProduct(linkedMessage.message.payload);
		};
		GameObject icon = GetMessageSprite("Support");
		
		// Support messages have no avatar, so avatarId is empty.
		return CreateMessageData(title, subText, pic, onAccept, icon, "MSGS_Accept", linkedMessage.message, string.Empty);
	}
}
