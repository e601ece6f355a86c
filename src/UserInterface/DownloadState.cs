/*
 * Runs the startup load behind the download UI. It starts the control's timer, then initialises
 * the asset library, and when that completes it starts quest generation and the announcement
 * fetch. A counter waits for three completions and then tells the control that loading has ended,
 * so it can move on to the splash screen.
 */
using System.Collections.Generic;
using Purchasing;
using UnityEngine;
using UserInterface.System;

namespace UserInterface
{
    public class DownloadState : UiState
    {
        private int _loadsStarted;
        private int _loadsEnded;

        #region " Safari State logic "

        private DownloadControl _downloadControl;


        public override string SceneToLoad
        {
            get { return null; }
        }


        protected override string UiToLoad
        {
            get { return "DownloadUi"; }
        }


        public override void BeginState()
        {
            base.BeginState();
            BeginLoader();
            _loadsEnded = 0;
            // Three completions are expected: one right after the library initialises, one from
            // QuestBreakdown.Generate, and one from the announcement fetch or its skip. The
            // counters are set before Initialize so its callback counts from zero.
            _loadsStarted = 3;

            if (FirstPlayAnalytics.IsFirstPlay())
            {
                AnalyticsEventHandler.firstPlay.FireEvent("Asset Download Start");
            }

            ParseModule.AssetDeprecation.CheckBundles();
            ParseModule.AssetLibrary.Initialize(
                () =>
                    {
                        FinishLoad();

                        QuestBreakdown.Generate(FinishLoad);

                        if (Reachability.IsServerReachable)
                        {
                            ParseModule.AnnouncementDownloader.Fetch(FinishLoad);
                        }
                        else
                        {
                            // With no server the fetch is skipped but still counted, so the total
                            // can still reach three.
                            FinishLoad();
                        }

                        Promotion.Init();
                        Audio.Initialize();

                        PopulateAnimalList();
                    }
            );
        }

        private void PopulateAnimalList()
        {
            // Collects the UniqueId of each consumed animal product in list order; when none is
            // consumed, an empty list is passed.
            List<int> animals = new List<int>();
            List<AnimalProduct> animalProducts = ProductList.AnimalProducts;
            for (int i = 0; i < animalProducts.Count; i++)
            {
                if (animalProducts[i].IsConsumed())
                {
                    animals.Add(animalProducts[i].UniqueId);
                }
            }
            PathMediator.InitialiseAnimals(animals);
        }


        private void FinishLoad()
        {
            _loadsEnded++;
            CheckLoaded();
        }


        private void CheckLoaded()
        {
            // Uses >= so that completions beyond the expected count still end loading.
            if (_loadsEnded >= _loadsStarted)
            {
                EndLoader();
            }
        }


        private void FindControl()
        {
            // Caches the control. If no DownloadControl is found, the field stays null, the lookup
            // is retried on the next call, and BeginLoader and EndLoader do nothing.
            if (_downloadControl == null)
            {
                _downloadControl = SpawnedUi.GetComponent<DownloadControl>();
            }
        }


        private void BeginLoader()
        {
            FindControl();
            if (_downloadControl == null)
            {
                return;
            }
            _downloadControl.BeginLoader();
        }


        private void EndLoader()
        {
            FindControl();
            if (_downloadControl == null)
            {
                return;
            }
            _downloadControl.EndLoader();
        }
        #endregion
    }
}
