/*
 * Shows Game_Manager.score in this object's Text, refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour {
	Text num;
	void Awake () {

	}

	void Start(){
		num = GetComponent<Text> ();
		num.text = "aaaa";
	}

	void Update () {
		num.text = Game_Manager.score.ToString();//점수 계속 업뎃
	}
}
