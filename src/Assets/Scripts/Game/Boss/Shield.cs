/*
 * Shows a spinning shield by instantiating a child visual and rotating it endlessly with a DOTween
 * loop. God swaps that child for a second visual with its own spin time for three seconds, then
 * swaps back.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Shield : MonoBehaviour
{
    public float rotTime_Normal;
    public float rotTime_God;
    public Tweener tweener_Rot;
    public Tweener tweener_Color;
    public GameObject normalObject;
    public GameObject godObject;
    public GameObject nowObject;
    public float rotAngle;

    private void Awake()
    {
        nowObject = Instantiate(normalObject,transform.position,Quaternion.identity,transform);
    }

    private void Update()
    {
        // Resets the shield's own rotation each frame so a rotating parent does not turn it; only
        // the child visual spins.
        transform.rotation = Quaternion.identity;
    }

    void Start () {
        nowObject.transform.rotation = Quaternion.Euler(0,rotAngle,0);
        tweener_Rot = nowObject
            .transform
            .DORotate(new Vector3(0, 0, 360), rotTime_Normal, RotateMode.Fast)
            .SetEase(Ease.Linear)
            .SetRelative()
            .SetLoops(-1);
	}

    public void God()
    {
        StartCoroutine(Red());
        // Twelve 0.25-second yoyo loops last 3 seconds, the same span Red waits before restoring
        // the normal visual.
        tweener_Color = GetComponent<Renderer>().material.DOColor(Color.red, "_TintColor", 0.25f).SetLoops(12, LoopType.Yoyo);
    }
    
    IEnumerator Red()
    {
        ColorChange(godObject);
        // The old tween's target was just destroyed, so a new rotation tween is started on the new
        // child.
        tweener_Rot = nowObject
            .transform
            .DORotate(new Vector3(0, 0, 360), rotTime_God, RotateMode.Fast)
            .SetEase(Ease.Linear)
            .SetRelative()
            .SetLoops(-1);
        yield return new WaitForSeconds(3f);
        ColorChange(normalObject);
        tweener_Rot = nowObject
            .transform
            .DORotate(new Vector3(0, 0, 360), rotTime_Normal, RotateMode.Fast)
            .SetEase(Ease.Linear)
            .SetRelative()
            .SetLoops(-1);
    }

    void ColorChange(GameObject target)
    {
        var objPos = nowObject.transform.position;
        var objRot = nowObject.transform.rotation;
        Destroy(nowObject);
        // Reuses the old child's position and rotation so the spin continues from the same angle.
        nowObject = Instantiate(target,objPos,objRot,transform);
    }
}
