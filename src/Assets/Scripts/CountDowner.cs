/*
 * Counts timeLeft down from period by one about once a second and can show the remaining time to
 * the player. When it drops below 1, it runs this object's Triggerers, then either restarts the
 * count or destroys the object.
 */
using UnityEngine;

public class CountDowner : MonoBehaviour {

	public int period = 60;
	public bool willShowTimeLeftAsMessage = true;
	public int timeLeft;
	public bool willLoop;
	float nextSecondlyUpdateTime;
	// Use this for initialization
	void Start () {
		nextSecondlyUpdateTime = Time.time + 1;
		timeLeft = period;
	}

	// Update is called once per frame
	void Update () {
		if (Time.time > nextSecondlyUpdateTime) {
			SecondlyUpdate ();
		}
	}

	void SecondlyUpdate()
	{
		// Rescheduling from the current time lets ticks drift slightly past one second each.
		nextSecondlyUpdateTime = Time.time + 1;
		timeLeft--;
		if (willShowTimeLeftAsMessage && TPSGameController.thePlayer != null) {
			if (StartupManager.gameLanguage == SystemLanguage.Arabic) {
				TPSGameController.thePlayer.ShowRawText2 ("                                  " + ArabicSupport.ArabicFixer.Fix (MultiplayerCharacter.SecondsToTimeFormat (timeLeft)));
			} else {
				TPSGameController.thePlayer.ShowRawText2 ("                                  " + MultiplayerCharacter.SecondsToTimeFormat (timeLeft));
			}
		}
		// With period 60 this fires on the sixtieth tick; a period of 0 or less fires on the first
		// tick, as timeLeft is already below 1.
		if (timeLeft < 1) {
			TimeIsUp ();
		}
	}

	void TimeIsUp()
	{
		Triggerer[] triggerers = GetComponents<Triggerer>();
		foreach (Triggerer trigger in triggerers)
		{
			trigger.Perform();
		}
		if (willLoop) {
			timeLeft = period;
		} else {
			Destroy (gameObject);
		}
	}
}
