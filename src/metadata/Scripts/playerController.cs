/*
 * Moves the player from axis input and starts dialogues when an NPC-tagged trigger is touched.
 * Start wires up the shared scene objects by name and plays a fade-in showing the scene name. On
 * contact, OnTriggerEnter2D freezes movement, records the NPC for DialogueParser and ButtonAdm,
 * and calls DiagPar. While movement is frozen, Update polls parser.Clickear every frame, so
 * dialogue progress depends on this component running. Escape fades out and returns to Main.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class playerController : MonoBehaviour
{
    public Rigidbody2D chara;
    public Animator ani;
    public GUIStyle customStyle=null;
    public Image panel;
    public Text scena;
    public string nombre;
    public string text;
    public AudioSource sonido;
    public static playerController instance = null;
    

    private DialogueParser parser;

    private ButtonAdm nomas;
    public string collName;
    public Collider2D coll;
    public Collider2D col;

    public bool mover = true;

    public bool action;
    public int turno;

    private int a;

    /// <summary>
    /// Components and scene objects are looked up here, so the parser, ButtonAdm and UI must exist
    /// in the scene before the first frame.
    /// </summary>
    void Start()
    {
        action = false;
        sonido = GameObject.Find("Main Camera").GetComponent<AudioSource>();
        sonido.volume = 0;
        panel = GameObject.Find("Panel").GetComponent<Image>();
        scena = GameObject.Find("Act").GetComponent<Text>();
        ani = GetComponent<Animator>();
        chara = GetComponent<Rigidbody2D>();
        col = GetComponent<Collider2D>();
        parser = GameObject.Find("DiagParOb").GetComponent<DialogueParser>();
        nomas = GameObject.Find("EventSystem").GetComponent<ButtonAdm>();
        parser.diag.enabled =false;
        parser.nam.enabled = false;
        // Hides the first three option buttons so they only appear when the parser reaches a
        // choice.
        for(int x = 0; x < 3; x++){
            parser.op1[x].gameObject.SetActive (false);
        }

        StartCoroutine(Open());
        
    }
    /// <summary>
    /// Disabling the NPC's collider keeps the same NPC from starting its dialogue again. collName
    /// must be set before DiagPar, which builds the file name from it.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other){
        if(other.tag == "NPC"){
            other.enabled = false;
            coll = other;
            collName = other.name;
            mover = false;
            nomas.otra = other.gameObject;
            nomas.prueba = other.gameObject.GetComponent<Animator>();
            parser.DiagPar();

        }
        
    }

    // Update is called once per frame
    public void Update()
    {
        // Axis values in the range -1 to 1 are written straight into velocity, so full input moves
        // 1 unit per second. Only the horizontal sign picks the walking trigger.
        if(mover == true){
            float moveX = Input.GetAxis("Horizontal");
            float moveY = Input.GetAxis("Vertical");
            if(moveX > 0){
                ani.SetTrigger("WalkingR");
            }else if(moveX < 0){
                ani.SetTrigger("WalkingL");
            }else if(moveX == 0){
                ani.SetTrigger("Stand");
            }
            Vector3 moveVector = new Vector3(moveX, moveY, 0);
            chara.velocity = moveVector;
        }else if(mover == false && action == false){
                ani.SetTrigger("Stand");
                parser.Clickear();
                
                
            }
        if(Input.GetKey("escape")){
            StartCoroutine(End());
        }
    
    }
    /// <summary>
    /// Shows the active scene's name on the opaque panel for 2 seconds, then fades the panel out in
    /// 0.1 s steps. Music rises by 0.05 per step while at or below 0.5.
    /// </summary>
    IEnumerator Open(){
        Color col = panel.material.color;
        col.a= 1;
        panel.material.color = col;
        string sce = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        scena.text = sce;
        yield return new WaitForSeconds(2f);
        var vol = sonido.volume;
        sonido.Play();
        for(float f = 1f; f >= 0f;f -=0.1f ){
            if(vol<=0.5){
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
        
    }
    /// <summary>
    /// Fades to opaque while lowering the volume by 0.05 per step while it is positive, then loads
    /// Main.
    /// </summary>
    IEnumerator End(){
        panel.enabled = true;
        var vol =  sonido.volume;
        for(float f = 0f; f <= 1f;f +=0.1f ){
            if(vol>0){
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
