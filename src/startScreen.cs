/*
 * Drives the start menu: widens the camera on screens narrower than 16:9, loads the game scene,
 * toggles the info panel, and saves sound and score to PlayerPrefs on quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class startScreen : MonoBehaviour
{
    public Camera maincamera;
    public GameObject infoScreen;

    void Start()
    {
        float targetaspect = 16.0f / 9.0f;
        float windowaspect = (float)Screen.width / (float)Screen.height;
        float scaleheight = windowaspect / targetaspect;
        if (scaleheight < 1.0f)
        {
            maincamera.orthographicSize = maincamera.orthographicSize / scaleheight;
        }
    }

    public void OnStart()
    {
        SceneManager.LoadScene(1);
    }

    public void ShowInfo()
    {
        // Flips the panel's own active flag each call, so one button both shows and hides it.
        infoScreen.SetActive(!infoScreen.activeSelf);
    }

    public void OnExit()
    {
        Application.Quit();

    }

    public void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("sound", DataManager.instance.sound);
        PlayerPrefs.SetInt("score", DataManager.instance.score);
        PlayerPrefs.Save();
    }
}
