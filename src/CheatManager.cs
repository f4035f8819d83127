/*
 * Opens a cheat menu after a burst of taps, and adds coins to the saved total. The first tap arms
 * a 3-second window and loads EnterCheatCount, each later tap counts down, and HitReset at the
 * deadline disarms it.
 */
using UnityEngine;

public class CheatManager : MonoBehaviour {
	public int EnterCheatCount = 5;
	private int _currentHit = -1;
	// Use this for initialization
	void Start () {
		Debug.LogWarning("!!!!!!!!! CHEAT PANEL IS ON !!!!!!!!!!!");
		Debug.LogWarning("!!!!!!!!! DISABLE IT BEFORE RELEASING !!!!!!!!!!!");
	}
	
	public void TryToEnterCheat(){
		Debug.Log("TryToEnterCheat: " + _currentHit);
		// With the default 5, the seventh tap inside the window opens the menu: one tap arms it,
		// five count down from 5 to 0, and one finds 0.
		if(_currentHit < 0){
			CancelInvoke("HitReset");
			Invoke("HitReset", 3f);
			_currentHit = EnterCheatCount;
		}else if(_currentHit == 0){
			_currentHit = -1;
			EnterCheatMenu();
		}else{
			_currentHit--;
		}
	}
	
	public void HitReset(){
		Debug.Log("HitReset");
		_currentHit = -1;
	}
	
	public void EnterCheatMenu(){
		CameraMover.Instance.WarpToMenu(gameObject);
	}
	
	public void OnMoneyPlusButton(){
		GameDataCenter.Instance.BribelixData.bribelixDynamic.totalCoin += 100000;
	}
        
        public void OnMoneyPlus1000Button(){
		GameDataCenter.Instance.BribelixData.bribelixDynamic.totalCoin += 1000;
	}
}
