namespace UserInterface
{
    /// <summary>
    /// The popup of one quest: its levels with their stars and scores, ready to play the first level
    /// not yet finished; with complete set, the quest-complete celebration instead.
    /// </summary>
    public class QuestPopup : System.Popup
    {
        readonly LevelData _data;
        readonly bool _complete;

        public QuestPopup(LevelData data, bool complete)
        {
            _data = data;
            _complete = complete;
        }

        protected override string UiToLoad
        {
            get { return _complete ? "QuestCompletePopup" : "QuestPopup"; }
        }

        /// <summary>
        /// The control exists only once base.Begin has spawned the UI, so the quest is handed over
        /// afterwards.
        /// </summary>
        public override void Begin()
        {
            base.Begin();
            QuestPopupControl control = GetControl<QuestPopupControl>();
            if (control == null)
            {
                return;
            }
            control.SetData(_data);
        }
    }
}
