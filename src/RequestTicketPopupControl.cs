/*
 * Popup control holding a serialized friend content tiler reference.
 */
using UnityEngine;
using UserInterface.System;

public class RequestTicketPopupControl : PopupControl
{
  [SerializeField]
  private FriendContentTiler _contentHolder;

  public void SetUp()
  {
  }
}
