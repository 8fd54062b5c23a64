/*
 * Plays lightning effects. ActivateThunder turns the Animator on or off and stores a chance. Each
 * SpawnThunder call then rolls against that chance to flash WeatherController's general light and
 * to play one bolt, or now and then a second, at a random horizontal position.
 */
using DG.Tweening;
using UnityEngine;

public class ThunderController : MonoBehaviour
{
	public ParticleSystem[] Thunderbolts;

	float ThunderChance;
	float ThunderIntencityIncrease = 0.2f;

	public void ActivateThunder(bool param, float chance = 0.2f){
		GetComponent<Animator>().enabled = param;
		ThunderChance = chance;
	}

	public void SpawnThunder(){
		if(Random.value < ThunderChance){
			int thunder = Random.Range(0, Thunderbolts.Length);
			// Both DOIntensity targets are read while the sequence is built, before it plays, so
			// the second step returns the light to its pre-flash intensity.
			Sequence mySequence = DOTween.Sequence();
			//Flash the light up
			mySequence.Append(WeatherController.Instance.GeneralLight.DOIntensity(WeatherController.Instance.GeneralLight.intensity + ThunderIntencityIncrease, 0.1f));
			//Bring the light back to its previous intensity
			mySequence.Append(WeatherController.Instance.GeneralLight.DOIntensity(WeatherController.Instance.GeneralLight.intensity , 0.1f));
			//Flash twice
			mySequence.SetLoops(2);
			InitThunder(thunder);

			// A second bolt needs a roll under half the chance, e.g. 0.075 when the chance is
			// 0.15.
			if(Random.value < ThunderChance * 0.5f){
				// (thunder + 1) % 2 picks the other of indices 0 and 1, e.g. 0 becomes 1.
				thunder = (thunder + 1) % 2;
				InitThunder(thunder);
			}
		}
	}

	void InitThunder(int index){
		Thunderbolts[index].transform.localPosition = Vector3.right * Random.Range(GetScreen.left + 2, GetScreen.right - 2);
		Thunderbolts[index].Play();
	}
}
