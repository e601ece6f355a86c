/*
 * Binds one FriendPanelData to a panel's name text and toggle, and the Selected setter keeps the
 * toggle, the private flag and data.selected in step.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvitableFriend : MonoBehaviour
{
	[HideInInspector]public string socialNetworkId;
	public Image profile;
	public Text nameText;
	private bool selected;
	public Toggle toggle;
	[HideInInspector]public FriendPanelData data;

	public bool Selected
	{
		get
		{
			return selected;
		}
		
		set
		{
			if(selected == value)
			{
				return;
			}

			selected = value;
			toggle.isOn = selected;
			data.selected = selected;
		}
	}

	public void SetUp(FriendPanelData data)
	{
		nameText.text = data.name;
		socialNetworkId = data.socialNetworkId;
		// Assigned before Selected so the setter writes to the newly bound entry.
		this.data = data;
		Selected = data.selected;
	}

	public void UpdateSelectionStatus()
	{
		Selected = data.selected;
	}
}
