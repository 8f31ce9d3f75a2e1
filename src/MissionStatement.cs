/*
 * Types out the Text component's starting text one letter at a time with a typing sound. It
 * silences the sound once every letter is shown or Finish hides the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionStatement : MonoBehaviour
{
    public GameObject statementPanel;
    public AudioSource typeSound;
    private string message;
    public Text textComp;
    public float letterPause = 0.05F;
    bool finish = false;
    int lettersLeft;


    // Start is called before the first frame update
    void Start()
    {
        message = textComp.text;
        textComp.text = string.Empty;
        StartCoroutine(TypeText());
        // Setting lettersLeft after StartCoroutine works because the coroutine only counts it
        // down after its first yield.
        lettersLeft = message.Length;
    }
    void Update()
    {
        if (lettersLeft == 0 | finish == true)
        {
            typeSound.Stop();
        }
    }


    IEnumerator TypeText()
    {
        foreach (char letter in message.ToCharArray())
        {
            textComp.text += letter;
            if (!typeSound.isPlaying)
            {
                typeSound.Play();
                Debug.Log("play");
            }

            // Each letter waits one frame plus letterPause before the next.
            yield return 0;
            yield return new WaitForSeconds(letterPause);
            // Counting down after the waits means zero is reached only after the last letter's
            // pause.
            lettersLeft--;
        }
       
        
    }

    public void Finish()
    {
        finish = true;
        statementPanel.SetActive(false);
    }
}
