/*
 * Runs the player in an endless runner: FixedUpdate pushes the body right at a set speed and drags
 * the camera along, while Update reads jump and pause input and turns distance travelled into a
 * score. A short coroutine gives each jump a fixed upward velocity with gravity off. Hitting an
 * obstacle freezes time, shows the game-over screen and records the best score in the shared
 * DataManager. The menu handlers write those values to PlayerPrefs before loading another scene.
 * Pausing, by Escape or by losing focus, sets Time.timeScale to zero and disables the animator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DinoController : MonoBehaviour
{
    public float jumpForce;
    public float forwardMovementSpeed;
    public GameObject gameoverScreen;
    public GameObject pauseScreen;
    public Toggle toggleBtn;
    public Text scoreDisplay;
    public Text infoDisplay;
    public Text hiScoreDisplay;
    public AudioClip jumpSound;
    public AudioClip dinoBustedSound;
    public AudioClip powerupSound;
    int playScore;
    int tempScore;
    bool dead;
    bool jumping;
    bool pauseState;
    bool jumpButtonPressed;
    bool isCoroutineStarted;
    bool initilization;
    float startPlayAudioTime;
    float startPosX;
    float cameraOffset;
    Vector2 jumpVector;
    Vector3 cameraPosition;
    Vector3 currentPosition;
    GameObject mainCamera;
    Animator animator;
    Rigidbody2D body;

    void Start()
    {
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        animator = GetComponent<Animator>();
        body = GetComponent<Rigidbody2D>();
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");

        pauseScreen.SetActive(false);
        gameoverScreen.SetActive(false);

        // While this flag is set, OnToggleSound returns without flipping the stored setting, so
        // syncing the toggle below to the saved value cannot change it.
        initilization = true;
		// A sound value of 0 means muted, shown as the toggle being on.
		if(DataManager.instance.sound==0){
            toggleBtn.isOn = true;
            AudioListener.pause = true;
		}else{
            toggleBtn.isOn = false;
            AudioListener.pause = false;
		}
        initilization = false;

        jumpVector.x = 0;
        jumpVector.y = jumpForce;
        jumping = false;
        jumpButtonPressed = false;
        isCoroutineStarted = false;
        dead = false;
        pauseState = false;
        startPlayAudioTime = 0;
        // Score is startPosX plus current x, so a start at x = -5 scores 0 there and 100 at x =
        // 95.
        startPosX = Mathf.Abs(transform.position.x);
        cameraPosition = mainCamera.transform.position;
        currentPosition = transform.position;
        cameraOffset = mainCamera.transform.position.x - transform.position.x;
        ResetInfoText();
    }
    
    void FixedUpdate()
    {
        //resets the vertical position using automatic physics
        currentPosition.y = transform.position.y;
        // Horizontal motion is set directly each physics step rather than through velocity, so x
        // advances by exactly speed times the fixed step.
        currentPosition.x += forwardMovementSpeed * Time.fixedDeltaTime;
        transform.position = currentPosition;
        //keep the camera at its starting offset from the player
        cameraPosition.x = transform.position.x + cameraOffset;
        mainCamera.transform.position = cameraPosition;
    }
    
    void Update()
    {
        jumpButtonPressed = Input.GetButton("Fire1");
        if (jumpButtonPressed && !jumping && !dead && !pauseState)
        {
            jumping = true;
            animator.SetBool("isGrounded", false);
            // A jump still in its boost phase is not restarted and plays no second sound.
            if (!isCoroutineStarted)
            {
                AudioSource.PlayClipAtPoint(jumpSound, transform.position, 0.9f);
                StartCoroutine(JumpRoutine());
            }
        }

        // Counts the dino as grounded when vertical speed is exactly zero or it is below -1.81;
        // clearing jumping here is what allows the next jump.
        if (body.velocity.y == 0f || body.position.y < -1.81f)
        {
            jumping = false;
            animator.SetBool("isGrounded", true);
        }
        if (Input.GetKeyDown(KeyCode.Escape) && !dead)
        {
            pauseState = !pauseState;
			if(pauseState){
            	pauseScreen.SetActive(true);
                // A time scale of 0 stops FixedUpdate, so forward motion and camera follow freeze
                // too.
                Time.timeScale = 0;
                animator.enabled = false;
			}else{
                pauseScreen.SetActive(false);
                Time.timeScale = 1;
                animator.enabled = true;
			}
        }
        tempScore = (int)(startPosX + transform.position.x);
        if (tempScore > playScore)
        {
            playScore = tempScore;
            scoreDisplay.text = playScore.ToString("D4");
            // Speed rises by one only in a frame whose score is exactly a multiple of 100 and more
            // than 10 seconds after the last rise, or after game start for the first one.
            if(playScore%100==0 && playScore>0 && Time.time-startPlayAudioTime>10){
                ++forwardMovementSpeed;
                AudioSource.PlayClipAtPoint(powerupSound, transform.position);
                startPlayAudioTime = Time.time;
                infoDisplay.text = "SPEED UP!";
                Invoke("ResetInfoText", 2);     
            }

        }
    }

    void ResetInfoText()
    {
        infoDisplay.text = string.Empty;
        hiScoreDisplay.text = string.Empty;
        if(DataManager.instance.score>0){
            // D4 pads to four digits, so a best of 57 shows as HI0057.
            hiScoreDisplay.text = "HI" + DataManager.instance.score.ToString("D4");
		}
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "obstacle")
        {
            dead = true;
            animator.SetBool("isBusted", dead);
            AudioSource.PlayClipAtPoint(dinoBustedSound, transform.position);
            gameoverScreen.SetActive(true);
            // Freezing time stops further motion, so the score stays fixed from here.
            Time.timeScale = 0;
            if (playScore > DataManager.instance.score)
            {
                DataManager.instance.score = playScore;
            }
            ResetInfoText();
        }
    }

    IEnumerator JumpRoutine()
    {
        isCoroutineStarted = true;
        float jumpTime = 0.12f;
        float timer = 0;
        float startGravity = body.gravityScale;
        // Gravity stays off for 0.12 seconds of scaled time while the jump velocity applies;
        // deltaTime is 0 when paused, so the timer waits.
        body.gravityScale = 0;
        body.velocity = jumpVector;
        while (timer < jumpTime)
        {
            timer += Time.deltaTime;
            yield return null;
        }
        body.gravityScale = startGravity;
        isCoroutineStarted = false;
    }

    public void OnRestart()
    {
        PlayerPrefs.SetInt("sound", DataManager.instance.sound);
        PlayerPrefs.SetInt("score", DataManager.instance.score);
        // The time scale is global and still 0 after death or pause, so it is reset before the
        // scene loads.
        Time.timeScale = 1;
        SceneManager.LoadScene(1);
    }

    public void OnMainMenu()
    {
        PlayerPrefs.SetInt("sound", DataManager.instance.sound);
        PlayerPrefs.SetInt("score", DataManager.instance.score);
        PlayerPrefs.Save();
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }

    public void OnToggleSound()
    {
		if(!initilization){
			if(DataManager.instance.sound==0){
                DataManager.instance.sound=1;
                AudioListener.pause = false;
			}else{
                DataManager.instance.sound = 0;
                AudioListener.pause = true;
			}
		}
    }

    public void OnPlay()
    {
        // Time and animation always resume, but the flag is flipped, so it matches only when
        // called while paused.
        pauseState = !pauseState;
        pauseScreen.SetActive(false);
        Time.timeScale = 1;
        animator.enabled = true;
    }

    void OnApplicationFocus(bool focus)
    {
        //losing focus pauses the game
        if (!focus)
        {
            // Only a running game is paused, so a game-over or an existing pause is left as is.
            if (!dead && !pauseState)
            {
                pauseState = true;
                pauseScreen.SetActive(true);
                Time.timeScale = 0;
                animator.enabled = false;
            }
        }
    }

    void OnApplicationPause(bool pause)
    {
        //leaving the application pauses the game
        if (pause)
        {
            // Same guard as focus loss, so both events together pause only once.
            if (!dead && !pauseState)
            {
                pauseState = true;
                pauseScreen.SetActive(true);
                Time.timeScale = 0;
                animator.enabled = false;
            }
        }
    }
}
