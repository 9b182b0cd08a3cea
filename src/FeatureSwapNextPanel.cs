using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Swap next: a click has the spawner replace the shape it drops next by another one.
/// </summary>
public class FeatureSwapNextPanel : MonoBehaviour {
	public GameObject LblCount;

	public void BtnSwapNext_Click() {
		if (AppDataManager.AppData.numChangeNext > 0 && GameManager.Current.state == GameState.Running) {
			AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);

			string previousGroupName = GameManager.Current.spawner.SwapNext();
			EventManager.Current.RaiseFeatureSwapNext(previousGroupName);

			AppDataManager.AppData.numChangeNext--;
			AppDataManager.Save();
			UpdateDisplay(animate: false);
		}
	}

	/// <summary>
	/// Shows the swaps left, counted up when animate.
	/// </summary>
	public void UpdateDisplay(bool animate) {
		if (animate) {
			LblCount.GetComponent<CountTo>().BeginCount(AppDataManager.AppData.numChangeNext);
		} else {
			LblCount.GetComponent<Text>().text = AppDataManager.AppData.numChangeNext.ToString();
		}
	}
}
