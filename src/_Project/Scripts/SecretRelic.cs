/*
 * Makes a collectible that registers itself with TPSGameController and stays visible only while
 * its id equals the number of relics already found in the current chapter. On contact with the
 * player it hides itself, adds money and experience to TheGame, raises the chapter's found count
 * and shows a localized message.
 */
using UnityEngine;

public class SecretRelic : MonoBehaviour {

	public int id;
	
	void Start () {

		if (TPSGameController.instance) {
			TPSGameController.instance.secretRelics.Add (this);
		}
		// Relics therefore appear in id order: with 2 already found in this chapter, only id 2
		// stays active. Registration above happens first, so hidden relics still count in
		// secretRelics.
		if (TheGame.instance != null && SceneLoader.instance) {
			if (TheGame.instance.chapterRelicsFound [SceneLoader.instance.countingChapter] != id) {
				gameObject.SetActive (false);
			}
		}

	}
	
	public void OnTriggerEnter(Collider other)
	{
		if (TPSGameController.instance && TPSGameController.thePlayer && other.gameObject == TPSGameController.thePlayer.gameObject) {
		
			gameObject.SetActive (false);
			if (TheGame.instance != null) {
				int moneyToReward = TPSGameController.instance.akcePerSecretRelic;
				int experToReward = TPSGameController.instance.experPerSecretRelic;

				if(GPGController.instance && GPGController.instance.isThereAnAdFailure) {
					// After an ad failure both rewards shrink by the reduction rate; for example,
					// 100 at a rate of 0.25 becomes 75 after truncation.
					moneyToReward = (int)(((float) TPSGameController.instance.akcePerSecretRelic) * (1f - TPSGameController.instance.adFailureAkceReductionRate));
					experToReward = (int)(((float) TPSGameController.instance.experPerSecretRelic) * (1f - TPSGameController.instance.adFailureAkceReductionRate));
				}

				TheGame.instance.rewardedAkce += moneyToReward;
				TheGame.instance.experience += experToReward;
				
				if (SceneLoader.instance) {
					TheGame.instance.chapterRelicsFound [SceneLoader.instance.countingChapter]++;
				}
				TPSGameController.thePlayer.UpdateAkceText ();
				TPSGameController.thePlayer.UpdateExperText ();


				if (LocalizationManager.instance && LocalizationManager.instance.GetIsReady ()) {
					// The relic number is shown one-based, as id + 1.
					string messageToSend
					= TheGame.IntegerToString (id + 1) + " " + LocalizationManager.instance.GetLocalizedValue ("secret_relic_found")
					+ "\n(+" + TheGame.IntegerToString (moneyToReward) + " " + LocalizationManager.instance.GetLocalizedValue ("akce_plural") + ")";
					if (experToReward > 0) {
						messageToSend += "\n(+" + TheGame.IntegerToString (experToReward) + " " + LocalizationManager.instance.GetLocalizedValue ("exper_plural") + ")";
					}
					// The remaining count comes from the number of registered relics and this
					// relic's id: 5 registered relics with id 1 leave 3.
					messageToSend += "\n\n"
					+ LocalizationManager.instance.GetLocalizedValue ("remaining") + ": " + TheGame.IntegerToString (TPSGameController.instance.secretRelics.Count - id - 1);
					
					
					TPSGameController.thePlayer.ShowRawText (messageToSend);
				}
			}
		}
	
	}

}
