/*
 * Title screen script: Awake loads saved scores and restores the last difficulty from PlayerPrefs
 * (0 when none), the buttons overwrite it, and start unloads the title before Game_Manager starts
 * the game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Title_Manager : MonoBehaviour
{
    void Awake()
    {
        Game_Manager.instance.LoadScore();
        Game_Manager.difficult = PlayerPrefs.GetInt(Game_Manager.lastDifficultKey, 0); //마지막으로 플레이한 난이도
    }

    //0 Normal, 1 Hard, 2 Nightmare
    public void SelectDifficult(int difficult)
    {
        Game_Manager.difficult = difficult;
    }

    public void TouchStart()
    {
        SceneManager.UnloadScene("Title");
        Game_Manager.instance.GameStart();
    }

    public void TouchLeaderBoard()
    {
        GPS_Manager.instance.ShowLeaderBoard();
    }
}
