/*
 * A pickup that drifts across the lower screen and applies its effect when the player touches it.
 * Start tweens it to y -3.6 near where it spawned. Move then keeps choosing a point on the
 * opposite side and tweening there, each leg taking distance / duration seconds. On contact with a
 * Player it plays clip, destroys itself and calls the Player method that matches type, passing
 * score.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class PowerUp : MonoBehaviour {
	public float duration;
	public int score;
	public Type type;
	public AudioClip clip;

	[HideInInspector]
	DG.Tweening.Tween t;
	float distance;

	public enum Type{
		PowerUp, Shield, PowerShot
	}

	void Start()
	{
		//처음 생성되면
		Vector3 pos = new Vector3 (transform.position.x + Random.Range(-1f, 1f), -3.6f, 0);
		distance = Vector3.Distance (pos, transform.position);
		t = transform.DOMove (pos, distance / duration).SetEase (Ease.Linear);
		StartCoroutine ("Move");
	}

	IEnumerator Move(){
		while (true) {
			float waitTime = distance / duration;
			// Waits out the current leg in real time, so the schedule ignores Time.timeScale.
			yield return new WaitForSecondsRealtime (waitTime);

			float x;
			if (transform.position.x > 0)
				x = Random.Range (-2.5f, 1f);
			else
				x = Random.Range (-1f, 2.5f);

			float y;
			// Above y -1 it heads down to -2.5 to -3; otherwise it heads up to 1 to 1.5.
			if (transform.position.y > -1)
				y = Random.Range (-2.5f, -3f);
			else
				y = Random.Range (1f, 1.5f);
			
			Vector3 point = new Vector3 (x, y, 0);



			distance = Vector3.Distance (point, transform.position);

			t = transform.DOMove (point, distance / duration).SetEase (Ease.Linear);

		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.GetComponent<Player>())
		{
			SfxManager.instance.PlaySfx (clip);
			Destroy (this.gameObject);
			switch(type)
			{
				case Type.PowerUp:
				{
					other.GetComponent<Player> ().PowerUp (score);
					break;
				}
				case Type.Shield:
				{
					other.GetComponent<Player> ().AddShield (score);
					break;
				}
				case Type.PowerShot:
				{
					other.GetComponent<Player> ().GetPowerShot (score);
					break;
				}
			}

		}
	}
}
