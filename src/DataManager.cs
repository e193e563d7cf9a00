/*
 * Keeps one persistent instance holding sound and score across scene loads; any later copy
 * destroys its own object.
 */
using UnityEngine;

public class DataManager : MonoBehaviour {

    public static DataManager instance;

    public int sound;
    public int score;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }
}
