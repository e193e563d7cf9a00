using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour
{
    public Toggle _toggle;
    
    // Add Listener for when the state of the Toggle changes, to take action
    void Awake()
    {
        // Hide target based on value
        _toggle.onValueChanged.AddListener(OnTargetToggleValueChanged);
    }

    /// <summary>
    /// Loads saved settings: sound defaults to 1 (audible) and score to 0. Setting isOn fires the
    /// listener added in Awake.
    /// </summary>
    void Start(){
        DataManager.instance.sound = PlayerPrefs.GetInt("sound", 1);
        DataManager.instance.score = PlayerPrefs.GetInt("score", 0);
		if(DataManager.instance.sound==0){
            _toggle.isOn = true;
            AudioListener.pause = true;
		}else{
            _toggle.isOn = false;
            AudioListener.pause = false;
		}
    }

    // Set Correct initial State
    void OnEnable()
    {
        // Hide the target graphic while the toggle is on
        _toggle.targetGraphic.enabled = !_toggle.isOn;
    }

    // Handle changes to the Toggle value
    void OnTargetToggleValueChanged(bool on)
    {
        // The graphic is hidden while the toggle is on, meaning muted.
        _toggle.targetGraphic.enabled = !on;
		if(on){
            AudioListener.pause = true;
            DataManager.instance.sound = 0;
		}else{
            AudioListener.pause = false;
            DataManager.instance.sound = 1;
		}
    }
}
