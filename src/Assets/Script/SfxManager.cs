using UnityEngine;
using System.Collections.Generic;

public class SfxManager : MonoBehaviour {
	public static SfxManager instance;

	public AudioClip BossBGM;

	public List<GameObject> SFX_ObjList = new List<GameObject>(); //음악들 리스트

	public Dictionary<string, int> SFX_Dic = new Dictionary<string, int>(); //음악 gameobject의 index를 기억하기 위한 Dic
	// Use this for initialization

	void Awake () {
		instance = this;
	}

	public void PlaySfx(AudioClip clip)
	{
		// Each clip gets one pooled AudioSource, looked up by clip name. Two clips with the same
		// name share one source.
		if(!SFX_Dic.ContainsKey(clip.name))//딕셔너리에 clip에 대한 정보가 없을 경우
		{
			SFX_ObjList.Add(AddObject(clip));//새로운 사운드 게임오브젝트 생성
		}

		int index = SFX_Dic[clip.name];//클립에 대한 인덱스 가져옴
		// Every effect plays at a fixed volume of 0.4; replaying a clip restarts its source.
		SFX_ObjList[index].GetComponent<AudioSource>().volume = 0.4f;
		SFX_ObjList[index].GetComponent<AudioSource>().Play(); //해당 clip을 갖고 있는 GameObject음악 플레이
		
	}

	GameObject AddObject(AudioClip clip)
	{
		// The stored index is the list count before this object is appended, which is the object's
		// position in SFX_ObjList.
		SFX_Dic.Add(clip.name, SFX_ObjList.Count); //음악 정보 Dic에 추가
		GameObject obj = new GameObject();//새로운 보이지 않은 object생성
		obj.transform.parent = transform;
		SFX_ObjList.Add(obj);
		obj.name = clip.name;//게임 오브젝트 이름 저장
		obj.AddComponent<AudioSource>();//붙이기
		obj.GetComponent<AudioSource>().Stop();//혹시나 재생중일 수도 있어서 정지
		obj.GetComponent<AudioSource>().clip = clip; //오디오소스에 클립을 셌업

		return obj;
		
	}
}
