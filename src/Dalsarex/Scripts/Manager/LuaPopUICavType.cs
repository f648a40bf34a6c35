// What a pop-up canvas refreshes (the param of LuaCavManager.RefreshCanvas): all of it or its child root.
public enum LuaPopUICavType
{
    full,
    childRoot
}
