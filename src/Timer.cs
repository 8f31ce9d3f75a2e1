/*
 * Runs a per-level countdown: Start picks the starting time from the saved level number. A
 * repeating call ticks it down once a second while the static freeze flag is off and shows it as
 * mm:ss. When it reaches 0:00, LateUpdate plays the fail sound once, and a coroutine marks the
 * level failed a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    public static int seconds;
    public static int minutes;
    public Text timeText;
    public static bool freeze;
    int levelNo;
    /// <summary>
    /// Set only for levels 1 to 6, so for any other level reaching 0:00 never triggers failure.
    /// </summary>
    bool updated = false;
    public AudioSource level_fail_sound; 

    // Start is called before the first frame update
    void Start()
    {
        freeze = false;
        updated = false;

        InvokeRepeating("Time", 1f, 1f);
        levelNo = PlayerPrefs.GetInt("levelNumber");
        if (levelNo == 1)
        {
            minutes = 0;
            seconds = 45;
            Debug.Log("levelNo : " + levelNo);
            updated = true;
        }
        if (levelNo == 2)
        {
            minutes = 1;
            seconds = 50;
            Debug.Log("levelNo : " + levelNo);
            updated = true;

        }
        if (levelNo == 3)
        {
            minutes = 1;
            seconds = 0;
            Debug.Log("levelNo : " + levelNo);
            updated = true;
        }
        if (levelNo == 4)
        {
            minutes = 0;
            seconds = 40;
            Debug.Log("levelNo : " + levelNo);
            updated = true;
        }
        if (levelNo == 5)
        {
            minutes = 1;
            seconds = 45;
            Debug.Log("levelNo : " + levelNo);
            updated = true;
        }
        if (levelNo == 6)
        {
            minutes = 2;
            seconds = 0;
            Debug.Log("levelNo timer : " + levelNo);
            updated = true;
        }
        

    }

    void LateUpdate()
    {

        if (updated == true && seconds == 0 && minutes == 0)
        {
            level_fail_sound.Play();
            StartCoroutine("waitforSound");
            // Cleared so the sound and coroutine start only once per countdown.
            updated = false;
        }

       
    }

    IEnumerator waitforSound()
    {
        yield return new WaitForSeconds(1.0f);

        GamePlayValues.isLevelFailed = true;
    }


    void Time()
    {
        if (freeze == false)
        {
            // At a whole minute the clock rolls over, e.g. 1:00 becomes 0:59; at 0:00 neither
            // branch applies and the time stays put.
            if (seconds.Equals(0) && minutes >= 1)
            {
                seconds = 59;
                minutes--;

            }
            else if (minutes >= 0 && seconds > 0)
            {
                seconds--;
            }

            if (seconds < 10 && minutes < 10)
            {
                // Pads both parts, e.g. 1 minute 5 seconds shows as 01:05.
                timeText.text = "0" + minutes.ToString() + ":0" + seconds.ToString();
            }
            else if (seconds >= 10 && minutes < 10)
            {
                timeText.text = "0" + minutes.ToString() + ":" + seconds.ToString();
            }
            else if (seconds >= 10 && minutes > 10)
            {
                timeText.text = minutes.ToString() + ":" + seconds.ToString();
            }
        }
    } 
}
