/// <summary>
/// Holds an untyped id and the luaFunc object, stored in onLua.
/// </summary>
public class LuaModelEffetInfo {
  public object id;
  public object onLua;
  public LuaModelEffetInfo() {
  }

  public LuaModelEffetInfo(object id,object luaFunc) {
    this.id=id;
    this.onLua=luaFunc;
  }
}
