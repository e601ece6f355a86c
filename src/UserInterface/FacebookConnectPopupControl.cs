namespace UserInterface
{
    /// <summary>
    /// The connect prompt's control: its button starts the Facebook connection.
    /// </summary>
    public class FacebookConnectPopupControl : AnimatedPopupControl
    {
        public void Connect()
        {
            if (IsAnimating)
            {
                return;
            }
            GetPopup<FacebookConnectPopup>().Connect();
        }
    }
}
