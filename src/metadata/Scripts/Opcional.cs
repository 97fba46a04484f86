/*
 * Plays a narration-only scene. Start chooses a narration line from the active scene's name, and
 * Open shows it on an opaque panel, then fades the panel out while fading the music in. Holding
 * Escape runs End, which fades back to opaque and returns to the Main scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Opcional : MonoBehaviour
{
    private string narration;
    public Image panel;
    public Text scena;

    private AudioSource sonido;

    // Start is called before the first frame update
    void Start()
    {
        // The panel, caption and camera audio are found by object name; the volume starts at zero
        // so Open can raise it.
        panel = GameObject.Find("Panel").GetComponent<Image>();
        scena = GameObject.Find("Act").GetComponent<Text>();
        sonido = GameObject.Find("Main Camera").GetComponent<AudioSource>();
        sonido.volume = 0;
        string outl = SceneManager.GetActiveScene().name;
        // A scene whose name matches none of these leaves narration unset, so the caption shows no
        // text.
        if(outl == "Leave"){
            narration = "And so... Hamlet embarked on his hearse towards England";
        }else if(outl == "Main"){
            narration = "Hamlet, the tragedy of the prince of Denmark - Shakespeare \n Adapted by Jordan Pell";
        }else if(outl == "Ignore the ghost"){
            narration = "Some years after, Claudius died of age and the throne was passed on to Hamlet but he felt empty somehow.";
        }else if(outl == "Tell everybody about the ghost"){
            narration = "When Hamlet looked for the ghost once again with company, it was never found, and due to Hamlet's insistance, he was declared crazy.";
        }else if(outl =="Kill both"){
            narration = "After escaping the castle, Hamlet wandered, but every night he though about his past life.";
        }else if(outl == "Fight even better"){
            narration = "Once Claudius deeds went public, Hamlet became the king but he had lost many loved ones.";
        }


        StartCoroutine(Open());
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKey("escape")){
            StartCoroutine(End());
        }
        
    }
    /// <summary>
    /// Holds the opaque panel with the narration for 6 seconds, then fades its alpha from 1 toward
    /// 0 in 0.1 s steps. Volume rises by 0.05 per step while it is at or below 0.5.
    /// </summary>
    IEnumerator Open(){
        Color col = panel.material.color;
        col.a= 1;
        panel.material.color = col;
        scena.text = narration;
        yield return new WaitForSeconds(6f);
        var vol = sonido.volume;
        sonido.Play();
        for(float f = 1f; f >= 0f;f -=0.1f ){
            if(vol <=0.5){
                vol += 0.05f;
            }
            Color color = panel.material.color;
            color.a= f;
            panel.material.color = color;
            sonido.volume = vol;
            yield return new WaitForSeconds(0.1f);
        }
        panel.enabled = false;
        scena.enabled = false;
        // Restores the opaque colour captured at the start, leaving the material opaque after the
        // panel is hidden.
        panel.material.color = col;
        
    }
    /// <summary>
    /// Fades the panel back to opaque over about one second in 0.1 s steps, then loads the Main
    /// scene.
    /// </summary>
    IEnumerator End(){
        panel.enabled = true;
        var vol =  sonido.volume;
        for(float f = 0f; f <= 1f;f +=0.1f ){
            if(vol <= 0.5){
                vol-= 0.05f;
            }
            Color col = panel.material.color;
            col.a= f;
            panel.material.color = col;
            sonido.volume = vol;
            yield return new WaitForSeconds(0.1f);

        }
        SceneManager.LoadScene("Main");
    }
}
