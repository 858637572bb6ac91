/*
 * A coin pickup that pops up and then falls, while a child object spins around Z. Start launches
 * the rise-and-fall tween. Update checks the shared Game_Manager magnet flag and the player's
 * distance each frame, and pulls the coin toward the player while it is within 4 units. Touching
 * the Player plays a sound, adds score and destroys the coin, and so does reaching the Border
 * below y 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Coin : MonoBehaviour
{
    public int score;
    public AudioClip SFX_Coin;
    Tweener tween;

    Vector3 targetPos;
    bool isMagnet;
    bool prevMagnet;

    public GameObject coin;

    // Start is called before the first frame update
    void Start()
    {
        isMagnet = false;
        StartCoroutine(MoveCoin());

        // Spins only the child object, one relative turn every 2 seconds, looping forever, so the
        // body's own move tweens are unaffected.
        coin.transform.DORotate(new Vector3(0, 0, 360), 2, RotateMode.Fast).SetRelative().SetEase(Ease.Linear).SetLoops(-1);
    }
    IEnumerator MoveCoin()
    {
        // The coin rises 1 unit over 0.5 s, then after the wait it falls 20 units over 3 s.
        tween = transform.DOMoveY(1.0f, 0.5f).SetRelative().SetEase(Ease.OutSine);

        yield return new WaitForSeconds(0.5f);

        tween = transform.DOMoveY(-20.0f, 3).SetRelative().SetEase(Ease.InSine);
    }
    // Update is called once per frame
    void Update()
    {
        Vector3 targetPos = Vector3.zero;
        float distance = 10.0f;

        if (Game_Manager.isMagnet)
        {
            if (Game_Manager.PlayerObject != null)
            {
                targetPos = Game_Manager.PlayerObject.transform.position;
                distance = Vector3.Distance(targetPos, transform.position);
                if (distance < 4)
                {
                    isMagnet = true;
                }
                else
                {
                    isMagnet = false;
                }
            }
            else
            {
                isMagnet = false;
            }
        }
        else
        {
            isMagnet = false;
        }


        // While magnetized, each frame starts a new DOMove toward the player's current position
        // lasting distance / 3 seconds, e.g. 3 units away gives 1 s.
        if (isMagnet)
        {
            tween = transform.DOMove(targetPos, distance / 3).SetEase(Ease.Linear);
        }
        else if (prevMagnet)
        {
            tween = transform.DOMoveY(-20, 3).SetEase(Ease.InSine).SetRelative();
        }
        prevMagnet = isMagnet;
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<Player>())
        {
            SfxManager.instance.PlaySfx(SFX_Coin);
            Game_Manager.score += score;
            Player.instance.ShowScore(score);
            Destroy(this.gameObject);
        }
        // The Border only removes the coin once it is below y 0, so a coin passing it while rising
        // survives.
        if(other.name == "Border")
        {
            if (this.transform.position.y < 0)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
