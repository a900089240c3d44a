/*
 * Debug overlay that passes toggle states to a debug spin service and changes the player's balance
 * and score directly. Create loads and instantiates the prefab for a resource tag, then Construct
 * stores the service, player and skip callback and hides the skip button. Start subscribes the
 * controls, and every handler uses those stored fields, so Construct has to run before any press.
 */
using UnityEngine;
using MelriRia;

public class DebugMenu : MonoBehaviour 
{
	IDebugSpinService _debugSpinService;
	MelriRia.Player _player;
	private System.Action _bonusSkip;
	
	public tk2dUIToggleButton scatterToggle;
	public tk2dUIToggleButton bonusToggle;
	public tk2dUIToggleButton wildToggle;
	public tk2dUIToggleButton jackpotToggle;
	public tk2dUIToggleButton sackToggle;
	public tk2dUIItem moreCoinsBtn;
	public tk2dUIItem levelUpBtn;
	public tk2dUIItem loseCoinsBtn;
	public tk2dUIItem skipBonus;
	
    public void SkipBonusButtonState(bool isActive)
    {
       skipBonus.gameObject.SetActive(isActive);
    }
    
	void Start () 
	{
		scatterToggle.OnToggle += new System.Action<tk2dUIToggleButton>(onScatterToggle);
		bonusToggle.OnToggle += onBonusToggle;
		wildToggle.OnToggle += new System.Action<tk2dUIToggleButton>(onWildtoggle);
		jackpotToggle.OnToggle += onJackpotToggle;
		levelUpBtn.OnDown += onLevelUpPress;
		moreCoinsBtn.OnDown += onMoreCoinsPress;
		loseCoinsBtn.OnDown += onLoseCoinsPress;
		skipBonus.OnUp += onSkipBonusPressed;
		// The sack toggle is the only optional control and is subscribed only when assigned.
		if(sackToggle!=null)
		{
			sackToggle.OnToggle += new System.Action<tk2dUIToggleButton>(onSackToggle);
		}
	}
    
    private void onSkipBonusPressed()
    {
        if (_bonusSkip != null)
            _bonusSkip();
    }

    private void onMoreCoinsPress()
    {
        // Adds a quarter of the balance, and the cast truncates it: 1000 becomes 1250, 3 gains
        // nothing.
        _player.addBalance((long)(_player.getBalance () * 0.25f));
       
    }

    private void onLoseCoinsPress()
    {
        // Removes ten percent by adding a negative amount, so 1000 becomes 900.
        _player.addBalance((long)(-0.10f * _player.getBalance()));
       
    }
	private void onLevelUpPress ()
	{
		int levelUpScore = (int)LevelComponent.getLevelUpNeededScore(_player.getLevel ());
		// Tops the score up to the level-up threshold: a threshold of 500 and a score of 320 adds
		// 180. A score above the threshold gives a negative amount.
		long missingScore = levelUpScore - _player.getScore();
		_player.addScore(missingScore);
		
	}
	
	private void onJackpotToggle(tk2dUIToggleButton obj)
	{
		_debugSpinService.setJackpotDebug(obj.IsOn);
	}
	
	private void onWildtoggle(tk2dUIToggleButton obj)
	{
		_debugSpinService.setWildDebug(obj.IsOn);
	}
	
	private void onBonusToggle(tk2dUIToggleButton obj)
	{
		_debugSpinService.setBonusDebug(obj.IsOn);	
	}
	
	private void onScatterToggle(tk2dUIToggleButton obj)
	{
		_debugSpinService.setScatterDebug(obj.IsOn);
	}
	
	private void onSackToggle(tk2dUIToggleButton obj)
	{
		_debugSpinService.setSackDebug(obj.IsOn);
	}

    public DebugMenu Construct(
            IDebugSpinService spinService,
            MelriRia.Player player,
            System.Action BonusSkip)
    {

   
        // Keeps x and y and sets z one unit past the near clip plane from the camera's z; a camera
        // at -10 with a near plane of 0.3 gives -8.7.
        skipBonus.gameObject.transform.position = new Vector3(skipBonus.gameObject.transform.position.x,
                                            skipBonus.gameObject.transform.position.y,
                                            Camera.main.transform.position.z + Camera.main.nearClipPlane + 1);
    

		_debugSpinService = spinService;
		_player = player;
		_bonusSkip = BonusSkip;
        // The skip button starts hidden until SkipBonusButtonState(true) is called.
        SkipBonusButtonState(false);
        return this;
    }

	public static DebugMenu Create(
		IDebugSpinService spinService, 
		MelriRia.Player player, 
		System.Action BonusSkip, 
		string resourceRequestTag)
	{
		GameObject skeletonPrefab = ResourceManager.sharedManager.LoadPrefab ("DebugMenu", resourceRequestTag);
		GameObject debugMenuPrefab = GameObject.Instantiate(skeletonPrefab);
		DebugMenu debug = debugMenuPrefab.GetComponent<DebugMenu> ();
        return debug.Construct (spinService, player, BonusSkip);
	}
}
