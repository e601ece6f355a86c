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
            RoadblockPopupControl popControl = GetControl<RoadblockPopupControl>();
            if (popControl == null)
                return;

            popControl.SetData(_data);
        }
    }
}
