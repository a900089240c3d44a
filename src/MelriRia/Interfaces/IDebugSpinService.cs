/// <summary>
/// A cheat sheet to debug specific spins patterns on
/// the fly and see them taking action in the game.
/// Example: we can set the machine in a state where <br />
/// every 3rd spin will create a bonus, or when
/// having a WIN, it will be the biggest possible win, etc <br />
/// </summary>
public interface IDebugSpinService
{
	void setScatterDebug(bool isEnabled);
	void setBonusDebug(bool isEnabled);
	void setWildDebug(bool isEnabled);
	void setJackpotDebug(bool isEnabled);
	void setSackDebug(bool isEnabled);
}
