/*
 * A MonoBehaviour exposing Action and an AssignData method that takes a MessageLogic and a
 * LinkedMessage.
 */
using UnityEngine;
using UnityEngine.UI;
using ParseModule;
using System;

public class MessageButton : MonoBehaviour
{
	public void Action()
	{
	}
	
	public void AssignData(MessageLogic logic, LinkedMessage linkedMessage)
	{
	}
}
