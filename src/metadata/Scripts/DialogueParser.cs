/*
 * Reads comma-separated dialogue files and plays them one line per mouse click, driving character
 * animators and scripted movement along the way. DiagPar starts a conversation with the NPC the
 * player touched. loadDiag fills lines with regular rows and final with choice rows, which are
 * rows containing "asd". Clickear, polled every frame by playerController while movement is
 * frozen, steps through those rows. When the counter reaches the choice point the option buttons
 * are filled and shown, and ButtonAdm then loads the chosen follow-up file with ter set. When that
 * file is used up, End fades out and loads a scene picked from the chosen label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using UnityEngine.SceneManagement;

public class DialogueParser : MonoBehaviour
{   
    private playerController juga;
    private ButtonAdm buttonAdm;

    public Rigidbody2D laer;
   
    public Animator lae;

    public Animator cla;

    public Animator ger;

    /// <summary>
    /// Clickear only advances on a click while this is true; DiagPar sets it.
    /// </summary>
    public bool staphit;
    /// <summary>
    /// One more than the number of regular rows loaded, because loadDiag starts it at 1; three
    /// regular rows give 4.
    /// </summary>
    public int lineLimit;
    /// <summary>
    /// True from loading a file with a choice row until Clickear has shown that choice.
    /// </summary>
    private bool opcion;
    public int lineNumber;
    public List<string[]> lines = new List<string[]>();
    public Text diag;
    public Text nam;
    public Animator res;

    public GameObject pos;
    public GameObject pos2;
    private Animator gho;
    /// <summary>
    /// The choice row being shown: field 0 is skipped and fields 1 onward become the button labels.
    /// </summary>
    public string[] option = new string[] {};

    public Button[] op1 = new Button[] {};

    public Text[] textOp = new Text[]{};

    
    /// <summary>
    /// Choice rows collected by loadDiag; only the first one is ever displayed.
    /// </summary>
    public List<string[]> final = new List<string[]>();

    /// <summary>
    /// Number of regular rows read before the first choice row; the buttons appear once lineNumber
    /// equals it.
    /// </summary>
    private int optionLine;

    /// <summary>
    /// When true, finishing the current file triggers End and a scene change; DiagPar clears it and
    /// ButtonAdm sets it.
    /// </summary>
    public bool ter;

    /// <summary>
    /// Target points for scripted walks, captured in DiagPar: posi and posi2 from the pos and pos2
    /// markers, posi3 beside Claudius.
    /// </summary>
    public Vector2 posi;

    private Vector2 posi2;

    private Vector2 posi3;


    /// <summary>
    /// Starts a conversation after playerController has stored the touched NPC's name. If the NPC
    /// object is named "Ghost" in a scene named "S", this reads
    /// StreamingAssets/Dialogue/S/DialogueGhost.txt.
    /// </summary>
    public void DiagPar(){
        ter = false;
        opcion = false;
        staphit = true;
        // Lookups are by exact object name, so each named object must exist in the scene or the
        // chained GetComponent or transform access throws.
        buttonAdm = GameObject.Find("EventSystem").GetComponent<ButtonAdm>();
        juga = GameObject.Find("Hamlet").GetComponent<playerController>();
        gho = GameObject.Find("Ghost").GetComponent<Animator>();
        posi = pos.transform.position;
        posi2 = pos2.transform.position;
        GameObject clau = GameObject.Find("Claudius");
        // Stands 0.7 units left of Claudius: with Claudius at x = 5, posi3.x is 4.3.
        posi3 = new Vector2(clau.transform.position.x - 0.7f,clau.transform.position.y);
        string dialo = juga.collName;
        string scenae = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        string diag = "Dialogue"+dialo+".txt";
        // Update stops writing velocity once mover is false, so without zeroing it here the player
        // would keep sliding during the dialogue.
        juga.chara.velocity = new Vector3(0f,0f,0f);
        loadDiag(diag,scenae);
    }


    /// <summary>
    /// A click shows one row and advances lineNumber. A frame without a click can instead reveal
    /// the choice buttons. After either, the end-of-file check resets the state.
    /// </summary>
    public void Clickear(){
        if(juga.mover == false && lineNumber < lineLimit && staphit == true){
            if(Input.GetMouseButtonDown(0)){ 
                string [] a = lines[lineNumber];
                // A second field of "wea" marks a stage command: field 2 names the animation
                // trigger or coroutine to run, and nothing is displayed.
                if(a[1]=="wea"){
                    if(a[2] == "Appear"){
                        gho.SetTrigger(a[2]);
                    }else  if(a[2] == "Disappear"){
                        gho.SetTrigger(a[2]);
                    }else if(a[2] == "WalkingR"){
                        StartCoroutine(Walk());    
                    }else if(a[2] == "Sword1"){
                        juga.ani.SetTrigger("Sword");
                        juga.ani.SetTrigger("Stop");
                        ger.SetTrigger("Fall");
                    }else if(a[2] == "Sword"){
                        juga.ani.SetTrigger("Sword");
                        juga.ani.SetTrigger("Stop");
                    }else if(a[2] == "fight"){
                        StartCoroutine(pelea());
                    }else if(a[2] == "stop"){
                        juga.ani.SetTrigger("Stop");
                        lae.SetTrigger("Stop");
                    }else if(a[2] == "gFall"){
                        ger.SetTrigger("Fall");
                    }else if(a[2] == "gDead"){
                        ger.SetTrigger("Dead");
                    }else if(a[2] == "cFall"){
                        StartCoroutine(traicion());
                        
                    }else if(a[2] == "lFall"){
                        lae.SetTrigger("Fall");
                        juga.ani.SetTrigger("Stop");
                    }else if(a[2] == "hDead"){
                       juga.ani.SetTrigger("Fall");
                    }else if(a[2] == "drink"){
                        StartCoroutine(tomar());
                    }else if (a[2] == "tomar"){
                        // Starts the coroutine by its method name, so "tomar" rows run drink() and
                        // "drink" rows run tomar().
                        StartCoroutine("drink");
                    }
                     
                }else{
                    // Ordinary rows are speaker,text; any later comma-separated fields are
                    // ignored.
                    diag.text = a[1];
                    nam.text = a[0];
                    diag.enabled = true;
                    nam.enabled = true;
                }
                
                lineNumber++;
            }else  if( opcion == true && lineNumber == optionLine){
                Color col = juga.panel.material.color;
                col.a= 1;
                juga.panel.material.color = col;
                for(int x =0; x < op1.Length; x++){
                    op1[x].gameObject.SetActive (true);
                }
                option = final[0];
                // Button x-1 gets option field x, so the choice row needs at least textOp.Length +
                // 1 fields.
                for(int x = 1; x < textOp.Length + 1; x++){
                    textOp[x-1].text = option[x];
                }
                // Clearing opcion lets the end check below fire in this same call: lineNumber 3
                // equals lineLimit-1, so the rows are cleared before ButtonAdm loads the follow-up
                // file.
                opcion = false;


            }

        }if(opcion == false && lineNumber == lineLimit-1){
            diag.enabled = false;
            nam.enabled = false;
            lineNumber = 0;
            lines.Clear();
            final.Clear(); 
            if(ter == true){
                StartCoroutine(End());
            }
        }
    }
    /// <summary>
    /// Appends to lines and final without clearing them first; Clickear's end check clears them. If
    /// the file does not exist, nothing is added and lineLimit stays 1.
    /// </summary>
    public void loadDiag(string fileName,string scena){
        string filePath = Application.dataPath + "/StreamingAssets/Dialogue/" + scena + "/" + fileName;
        lineNumber = 0;
        optionLine=0;
        lineLimit = 1;
        if(File.Exists(filePath)){
            string line;
            using(StreamReader theReader = new StreamReader(filePath)){
                do{
                    line = theReader.ReadLine();
                    // The check matches "asd" anywhere in the line, not only in the first field.
                    if(line!=null && line.Contains("asd") ){
                        string[] b = line.Split(',');
                        final.Add(b);
                        opcion = true;
                        
                    }else if(line!=null){
                        lineLimit++;
                        
                        string [] entries = line.Split(',');
                        lines.Add(entries);
                        
                    }if(opcion != true){
                        optionLine++;
                    }
                }
                while(line!=null);
                theReader.Close();
            }
        }
        
    }
    /// <summary>
    /// Moves the player toward posi at 2 units per second, one step per frame. The position is
    /// sampled before each step, so the loop exits on the frame after arrival.
    /// </summary>
    IEnumerator Walk(){
        Vector2 lugar = juga.transform.position;
        while(lugar != posi){
            lugar = juga.transform.position;
            juga.ani.SetTrigger("WalkingR");
            juga.transform.position =  Vector2.MoveTowards(new Vector2(juga.chara.transform.position.x,juga.chara.transform.position.y),posi,2*Time.deltaTime);
            yield return null;
        }
    }
    /// <summary>
    /// Fades the panel from transparent to opaque over roughly one second in 0.1 s steps, lowering
    /// the volume by 0.05 per step while it is positive. It then loads a scene chosen by the label
    /// stored in ButtonAdm.
    /// </summary>
    IEnumerator End(){
        juga.panel.enabled = true;
        var vol =  juga.sonido.volume;
        for(float f = 0f; f <= 1f;f +=0.1f ){
            if(vol >0){
                vol-= 0.05f;
            }
            Color col = juga.panel.material.color;
            col.a= f;
            juga.panel.material.color = col;
            juga.sonido.volume = vol;
            yield return new WaitForSeconds(0.1f);
        }
        // The labels are compared exactly as written, including leading spaces.
        if(buttonAdm.cosa =="Believe the ghost"){
            SceneManager.LoadScene("Act 3 - Scene 4");
        }else if(buttonAdm.cosa == " Kill Polonius"){
            SceneManager.LoadScene("Act 5 - Scene 2");
        }else if(buttonAdm.cosa == "Fight normally"){
            yield return new WaitForSeconds(1.5f);
            SceneManager.LoadScene("Main");
        }else if(buttonAdm.cosa == "Drink the cup"){
            yield return new WaitForSeconds(1.5f);
            SceneManager.LoadScene("Main");
        }else{
            // Any other label is used directly as the scene name, so a button's text must match a
            // scene in the build.
            SceneManager.LoadScene(buttonAdm.cosa);
        }
    }
    /// <summary>
    /// Moves Laertes' body toward posi2 and the player toward posi together. Only Laertes' arrival
    /// ends the loop, after which the sword and fight triggers fire.
    /// </summary>
    IEnumerator pelea(){
        Vector2 lugar = laer.transform.position;
        while(lugar != posi2){
            lugar = laer.transform.position;
            laer.transform.position =  Vector2.MoveTowards(new Vector2(laer.transform.position.x,laer.transform.position.y),posi2,2*Time.deltaTime);
            juga.transform.position =  Vector2.MoveTowards(new Vector2(juga.transform.position.x,juga.transform.position.y),posi,2*Time.deltaTime);
            yield return null;
        }
        juga.ani.SetTrigger("Sword");
        lae.SetTrigger("Fight");
    }

     /// <summary>
     /// Walks the player to the point beside Claudius, then fires the sword, Claudius-fall and stop
     /// triggers.
     /// </summary>
     IEnumerator traicion(){
        Vector2 lugar = juga.transform.position;
        while(lugar != posi3){
            lugar = juga.transform.position;
            juga.transform.position =  Vector2.MoveTowards(new Vector2(juga.transform.position.x,juga.transform.position.y),posi3,2*Time.deltaTime);
            yield return null;
        }
        juga.ani.SetTrigger("Sword");
        cla.SetTrigger("Fall");
        juga.ani.SetTrigger("Stop");
    }

    /// <summary>
    /// Walks the player to posi3 with no animation triggers.
    /// </summary>
    IEnumerator tomar(){
        Vector2 lugar = juga.transform.position;
        while(lugar != posi3){
            lugar = juga.transform.position;
            juga.transform.position =  Vector2.MoveTowards(new Vector2(juga.transform.position.x,juga.transform.position.y),posi3,2*Time.deltaTime);
            yield return null;
        }
    }
    IEnumerator drink(){
        Vector2 lugar = laer.transform.position;
        while(lugar != posi3){
            lugar = laer.transform.position;
            laer.transform.position =  Vector2.MoveTowards(new Vector2(laer.transform.position.x,laer.transform.position.y),new Vector2(posi3.x+1.4f,posi3.y),2*Time.deltaTime);
            yield return null;
        }
    }

}
