namespace LevelConstant
{
    // How the friend window is entered (GameHomeland.OnFriendEnter's type; 0 is the plain entry).
    public enum FriendEnterType
    {
        /// <summary>
        /// 1 marks entry through the add button, apart from the plain entry 0.
        /// </summary>
        BTN_CLICK_ADD = 1
    }
}
