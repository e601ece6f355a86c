/*
 * Runs the first roadblock popup. It shows icons for the entries in the saved roadblock friend ID
 * list: a puzzle sprite for each "Quest" entry and a profile picture fetched from the social
 * service for every other ID. Its buttons load the map level, ask friends for tickets, open the
 * roadblock levels popup, buy a skip with gold, or watch a video ad that adds an entry. SetData
 * must supply the level data before StartPuzzle or PlayPuzzles use it. Every action except WatchAd
 * returns early while the popup animates.
 */
using System;
using System.Collections.Generic;
using Ads;
using Purchasing;
using UnityEngine;
using UnityEngine.UI;
using UserInterface.Store;
using I2.Loc;

namespace UserInterface
{
	public class RoadblockPopupControl : AnimatedPopupControl
	{
        private LevelData _data;
        [SerializeField, Header("Icon Textures")]
        private Sprite _puzzleSprite;
        [SerializeField]
        private Sprite _unknownSprite;

        [SerializeField, Header("Icon Objects")]
	    private Image[] _icons;

        [SerializeField, Header("Web Build Only")]
        private GameObject _subText;

		public void StartPuzzle()
		{
            if (IsAnimating)
            {
                return;
            }

			Close();

			// Builds the level from the map alone, with none of the roadblock arguments the levels
			// popup passes.
			System.StateMachine.LoadNewState(new GameState(new LevelData(_data.map)));
		}

		public void AskFriends()
		{
            if (IsAnimating)
            {
                return;
            }

          	if (!SocialModule.SocialNetwork.Service.IsLoggedIn)
			{
                System.PopupMachine.Spawn(new ConnectHelpPopup("CONH_RoadblockPass"), true);
			}
			else
			{
                System.PopupMachine.Spawn(new RequestTicketPopup(), true);
			}
		}

		public void PlayPuzzles()
		{
            if (IsAnimating)
            {
                return;
            }

            // With no lives left, the life popup opens and this popup stays open.
            if (LifeTracker.Instance.Life < 1)
			{
				System.PopupMachine.Spawn(new LifePopup(false), true);
				return;
			}
		
            Close();


            if (FirstPlayAnalytics.IsFirstPlay())
            {
                AnalyticsEventHandler.firstPlay.FireEvent("Play Roadblock Puzzle");
            }

            // Spawn over top of this popup
            System.PopupMachine.Spawn(new RoadblockLevelsPopup(_data), true);
		}

		public void UnlockGold()
		{
            if (IsAnimating)
            {
                return;
            }

			Product skip = ProductList.PassRoadblock;
			if (skip == null)
			{
				Debug.LogError("Pass Roadblock product is null");
				return;
			}

			// Compares the wallet balance against the product's virtual-currency price. The skip
			// popup only runs the purchase when confirmed, and closes this popup on success.
			if (ParseModule.WalletController.Currency >= skip.Price(Currency.Virtual))
			{
                RoadblockSkipPopup skipPopup = new RoadblockSkipPopup(() => Purchasing.Store.Purchase
                    (skip, (result, receipt) =>
                    {
                        if (result == PurchaseResult.Succeeded)
                        {
                            if (FirstPlayAnalytics.IsFirstPlay())
                            {
                                AnalyticsEventHandler.firstPlay.FireEvent("Pay To Pass Roadblock");
                            }
                            Close();
                        }
                    }));

                System.PopupMachine.Spawn(skipPopup, true);
			}
			else
			{
				StorePopup.SpawnGoldStore(true);
			}
		}

	    public void WatchAd()
	    {
	        if (AdVendor.Video.IsAvailable())
	        {
	            AdVendor.Video.Launch((result =>
	            {
	                if (result == AdResult.Finished)
	                {
	                    AnalyticsEventHandler.addPass.FireEvent("Pass Roadblock Stage");

	                    // A finished ad records progress in the saved state: completed quests, the
	                    // gate timer, and a "Quest" friend ID, which SetPictures later draws with
	                    // the puzzle sprite.
	                    ParseModule.GameStateController.UpdateCompletedQuests(null);
	                    ParseModule.GameStateController.SetGateTimer(true, null);
	                    ParseModule.GameStateController.UpdateFriendIDs("Quest", null);

                        // Three or more entries close the popup; fewer only redraw the icons.
                        if (ParseModule.GameStateController.GameState.RbFriendIDs.Count >= 3)
                        {
                            Close();
                        }
                        else
                        {
                            SetPictures();
                        }
	                }
	            }));
	        }
	        else
	        {
	            System.PopupMachine.Spawn(new GenericTextPopup(ScriptLocalization.Get("GSTORE_Fail"),
	                ScriptLocalization.Get("ADFAIL_None"), ScriptLocalization.Get("GSTORE_Okay"), null), true);
	        }
	    }

        public void SetData(LevelData data)
        {
            _data = data;
        }

	    public override void BeginPopup()
	    {
	        base.BeginPopup();

            SetPictures();
            AudioPool.Instance.PlayGoblinLaughSound();
	    }

        private void SetPictures()
        {
            List<string> ids = ParseModule.GameStateController.GameState.RbFriendIDs;
            // A null list leaves every icon as it was.
            if (ids == null)
            {
                return;
            }

            // Only as many icons as there are IDs are changed. For example, with three icons and
            // one ID, only icon 0 changes and the other two keep their current sprites.
            int range = Mathf.Min(_icons.Length, ids.Count);
            for (int i = 0; i < range; ++i)
            {
                if (ids[i] == "Quest")
                {
                    _icons[i].sprite = _puzzleSprite;
                }
                else
                {
                    AsssignFriendPic(_icons[i], ids[i]);
                }
            }
        }

	    private void AsssignFriendPic(Image icon, string id)
	    {
	        // The picture arrives through a callback, so the icon changes later. On an error the
	        // icon keeps its current sprite.
	        SocialModule.SocialNetwork.Service.RetrieveProfilePicture(id, (SocialModule.Result result, Texture2D texture) =>
	        {
	            if (string.IsNullOrEmpty(result.error))
	            {
                    icon.sprite = SpriteTools.SpriteFromTexture(texture);
	            }
	        });
	    }
	}
}
