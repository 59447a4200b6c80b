using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lives display (EnergyRoot): the heart with the number of lives, or the infinity look while
/// infinite lives run.
/// </summary>
public class s_EnergyButton : MonoBehaviour
{
	void OnEnable ()
	{
		CheckForInfinteEnergy ();
	}

	public void CheckForInfinteEnergy ()
	{
		bool infinite = GameController.instance.CheckForInfiniteEnergy ();
		transform.Find ("InfiteEnergy").gameObject.SetActive (infinite);
		transform.Find ("NormalEnergy").gameObject.SetActive (!infinite);
		transform.Find ("img-heart/infinteEnergyIcon").gameObject.SetActive (infinite);
		Transform count = transform.Find ("img-heart/txt-Energy");
		count.gameObject.SetActive (!infinite);
		count.GetComponent<Text> ().text = s_Energy.Energy.ToString ();
	}
}
