/// <summary>
/// Game states zero to six; Login aliases Game_Login, so both equal zero.
/// </summary>
public enum GameStateType
{
	Game_Login=0,
	Login=Game_Login,
	Game_Loading=1,
	Create_Player=2,
	Game_Homeland=3,
	GameFight=4,
	Game_QQLoading=5,
	Null=6,
}
