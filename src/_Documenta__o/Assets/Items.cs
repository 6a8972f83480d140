using UnityEngine;
using System.Collections;

public class Items : MonoBehaviour {
	static public bool run;
	public GameObject[] items;

	new public void Start () {
		run = true;
		StartCoroutine(SpawnItems());
	}

	/* De vez em quando cria um item: vida ("viada"), boost ou escudo */
	public IEnumerator SpawnItems () {
		while (run) {
			yield return new WaitForSeconds(Random.Range(5f, 10f));
			if (run) {
				// The int Range excludes the max, so every index fits. An empty items array throws
				// here.
				Instantiate(items[Random.Range(0, items.Length)], GetComponent<Asteroids>().RandomPoint(), Quaternion.identity);
			}
		}
	}
}
