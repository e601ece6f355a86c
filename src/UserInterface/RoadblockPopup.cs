namespace UserInterface
{
    public class RoadblockPopup : System.Popup
    {

        readonly LevelData _data;
        public RoadblockPopup(LevelData data)
        {
            _data = data;
        }

        protected override string UiToLoad { get { return "RoadblockPopup"; } }

        public override void Begin()
        {
            base.Begin();
            // Assigned, not added, so it replaces any earlier purchase handler; set before the
            // control gets data, and it stays set even without a control.
            ParseModule.GameStateController.OnRoadblockBought = PassRoadblock;
            RoadblockPopupControl popControl = GetControl<RoadblockPopupControl>();
            if (popControl == null)
                return;

            popControl.SetData(_data);
        }

        /// <summary>
        /// A bought pass does what the roadblock's puzzles do once won: the roadblock is completed,
        /// its progress cleared, and the map opens again on the next map.
        /// </summary>
        private static void PassRoadblock()
        {
            ParseModule.GameStateController.UpdateCompletedRoadblocks();
            ParseModule.GameStateController.ClearRoadblockProgress();
            System.StateMachine.LoadNewState(new MapState(false));
        }
    }
}
