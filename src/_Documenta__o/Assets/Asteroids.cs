using UnityEngine;
using System.Collections;

public class Asteroids : MonoBehaviour {
	static public bool run;
	public GameObject asteroid;
	public float planetRadius = 3f;

	new public void Start () {
		run = true;
		StartCoroutine(SpawnAsteroids());
	}

	/* Cria um asteroide a cada poucos segundos, mais cedo a cada nível */
	public IEnumerator SpawnAsteroids () {
		while (run) {
			// At difficult 1 the wait is 4 s; at 3 it is 2 s. For any positive level it stays
			// above 1 s.
			yield return new WaitForSeconds(1f + 3f / Orbit.difficult);
			// Checked again because run may turn false during the wait, as happens at game over.
			if (run) {
				Instantiate(asteroid, RandomPoint(), Quaternion.identity);
			}
		}
	}

	/* Ponto aleatório na faixa da órbita, entre o planeta e o limite */
	public Vector3 RandomPoint () {
		float angle = Random.Range(0f, System.MathF.Tau);
		float radius = Random.Range(planetRadius, Orbit.orbitLimit);
		return GetComponent<Orbit>().objectToOrbit.position + new Vector3(System.MathF.Cos(angle), System.MathF.Sin(angle), 0) * radius;
	}
}
